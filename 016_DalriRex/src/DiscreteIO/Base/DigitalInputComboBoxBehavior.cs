/*
 * Keeps a ComboBox's selection and an InputTriggerEnum dependency property in step in both
 * directions, with None standing for no selection. The property's changed callback pushes new
 * values into the ComboBox, and SelectionChanged copies user choices back. When the ComboBox
 * loads, its items' default view is filtered so that None is never offered. OnAttached applies the
 * starting value because the callback does nothing while no ComboBox is attached.
 */
using QuaneDor.Info;
using QuaneDor.Info.Base;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interactivity;

namespace DalriRex.DiscreteIO.Base
{
    public class DigitalInputComboBoxBehavior : Behavior<ComboBox>
    {
        #region SelectedItem
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(InputTriggerEnum), typeof(DigitalInputComboBoxBehavior), new PropertyMetadata(InputTriggerEnum.None, SelectedItem_PropertyChangedCallback));
        public InputTriggerEnum SelectedItem
        {
            get { return (InputTriggerEnum)GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }
        private static void SelectedItem_PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DigitalInputComboBoxBehavior behavior = d as DigitalInputComboBoxBehavior;

            if (behavior == null)
            {
                return;
            }

            InputTriggerEnum newValue = (InputTriggerEnum)e.NewValue;

            if (newValue == InputTriggerEnum.None)
            {
                if (behavior.AssociatedObject != null)
                {
                    // None is hidden from the list by the Loaded filter, so it is shown as an
                    // empty selection.
                    behavior.AssociatedObject.SelectedItem = null;
                }
            }
            else
            {
                if (behavior.AssociatedObject != null)
                {
                    // Writing the ComboBox raises SelectionChanged, which writes the same value
                    // back. WPF does not call this callback for an unchanged value, so the round
                    // trip ends there.
                    behavior.AssociatedObject.SelectedItem = newValue;
                }
            }
        }
        #endregion
        protected override void OnAttached()
        {
            base.OnAttached();

            if (this.SelectedItem != InputTriggerEnum.None)
            {
                base.AssociatedObject.SelectedItem = this.SelectedItem;
            }
            base.AssociatedObject.Loaded += new RoutedEventHandler(AssociatedObject_Loaded);
            base.AssociatedObject.SelectionChanged += new SelectionChangedEventHandler(AssociatedObject_SelectionChanged);
        }

        private void AssociatedObject_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared ComboBox with a null selection does not reset the property, so the
            // property keeps its last trigger value.
            if (base.AssociatedObject != null && base.AssociatedObject.SelectedItem != null)
            {
                this.SelectedItem = (InputTriggerEnum)base.AssociatedObject.SelectedItem;
            }
        }

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            // The filter is set on the shared default view of ItemsSource. Every other control
            // bound through that default view also loses the None entry, while items that are not
            // InputTriggerEnum pass through.
            ICollectionView view = System.Windows.Data.CollectionViewSource.GetDefaultView(base.AssociatedObject.ItemsSource);

            if (view != null)
            {
                view.Filter = (o) =>
                {
                    if (o is InputTriggerEnum && (((InputTriggerEnum)o == InputTriggerEnum.None)))
                    {
                        return false;
                    }
                    return true;
                };
            }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
        }
    }
}

/*
 * Freezable that carries a value in Data. Freezables placed in resources take part in inheritance
 * context and can be bound, so a proxy in resources can relay data to elements outside the visual
 * tree.
 */
using System.Windows;
using System.Windows.Interactivity;

namespace DranoVan.Windows.Base
{
    public class BindingProxy : Freezable
    {
        public BindingProxy()
        {
        }

        /// <summary>
        /// Returns this same instance instead of a new one, so any copy WPF requests is the proxy
        /// itself.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return this;
        }

        #region Data

        public object Data
        {
            get { return GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Data.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null, DataPropertyChangedCallback));

        /// <summary>
        /// Forwards changes to the virtual DataPropertyChanged, which a subclass overrides to react
        /// to new values.
        /// </summary>
        private static void DataPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BindingProxy proxy = d as BindingProxy;
            if (proxy == null)
                return;
            proxy.DataPropertyChanged(e);
        }

        protected virtual void DataPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        #endregion //Data
    }
}

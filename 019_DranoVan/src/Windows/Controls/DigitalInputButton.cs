/*
 * Toggle button whose checked state is driven by an InputTrigger value rather than directly by
 * clicks. Each toggle moves the trigger from Closed to OnStop, then alternates between OnStop and
 * OnMove. The trigger's change callback sets IsChecked to true for any trigger except Closed.
 * IsRedonly stops clicks from changing the trigger, while IsON and Count are only stored, with no
 * logic in this class.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls.Primitives;
using QuaneDor.Info.Base;

namespace DranoVan.Windows.Controls
{
    public class DigitalInputButton : ToggleButton
    {
        [Description("Значение тригера")]
        public static readonly DependencyProperty InputTriggerProperty = DependencyProperty.Register("InputTrigger", typeof(InputTriggerEnum), typeof(DigitalInputButton), new FrameworkPropertyMetadata(InputTriggerEnum.Closed, OnInputTriggerPropertyChange));
        static DigitalInputButton()
        {
            
            // WPF looks up the default style by this type key, so the control gets its template
            // only from a theme style keyed on DigitalInputButton.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata( typeof(DigitalInputButton), new FrameworkPropertyMetadata(typeof(DigitalInputButton)));
        }

      
        public InputTriggerEnum InputTrigger
        {
            get { return (InputTriggerEnum) GetValue(InputTriggerProperty); }
            set { SetValue(InputTriggerProperty, value); }
        }

        static void OnInputTriggerPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var _this = d as DigitalInputButton;
            if (_this == null)
            {
                return;
            }
            // Keeps the visual state in step with the trigger: OnStop or OnMove gives true, Closed
            // gives false. The callback does not run when the same trigger is set again.
            if ((InputTriggerEnum) e.NewValue != InputTriggerEnum.Closed)
            {
                _this.IsChecked = true;
            }
            else
            {
                _this.IsChecked = false;
            }
         
        }

        [Description( "Состояние входа")]
        public static readonly DependencyProperty IsONProperty = DependencyProperty.Register("IsON", typeof( bool), typeof(DigitalInputButton), new FrameworkPropertyMetadata(false));

        public bool IsON
        {
            get { return (bool)GetValue(IsONProperty); }
            set { SetValue(IsONProperty, value); }
        }

        [Description("Read Only Mode")]
        public static readonly DependencyProperty IsRedonlyProperty = DependencyProperty.Register("IsRedonly", typeof(bool), typeof(DigitalInputButton), new FrameworkPropertyMetadata(false));

        public bool IsRedonly
        {
            get { return (bool)GetValue(IsRedonlyProperty); }
            set { SetValue(IsRedonlyProperty, value); }
        }

        [Description("Количество переключений")]
        public static readonly DependencyProperty CountProperty = DependencyProperty.Register("Count", typeof( int), typeof(DigitalInputButton), new FrameworkPropertyMetadata(0));

        public int Count
        {
            get { return (int)GetValue(CountProperty); }
            set { SetValue(CountProperty, value); }
        }

        protected override void OnInitialized(System.EventArgs e)
        {
            // Runs when Checked is raised and resets the trigger to Closed only if IsChecked is
            // false at that moment.
            base.Checked += (sender, es) => { if (IsChecked==false)
            {
                InputTrigger = InputTriggerEnum.Closed;
            } };
            base.OnInitialized(e);
        }

        /// <summary>
        /// The base toggle is not called, so a click changes IsChecked only through the trigger
        /// callback.
        /// </summary>
        protected override void OnToggle()
        {
            if (IsRedonly)
            {
                return;
            }

            // Once past Closed, a click never returns to it; only a direct set or a binding can
            // bring the trigger back to Closed.
            switch (InputTrigger)
            {
                case InputTriggerEnum.Closed:
                    InputTrigger = InputTriggerEnum.OnStop;
                    break;
                case InputTriggerEnum.OnStop:
                    InputTrigger = InputTriggerEnum.OnMove;
                    break;
                case InputTriggerEnum.OnMove:
                    InputTrigger = InputTriggerEnum.OnStop;
                    break;
               

            }

        }

    }
}

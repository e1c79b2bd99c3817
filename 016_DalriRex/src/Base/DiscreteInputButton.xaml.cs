using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.ComponentModel;
using QuaneDor.Info.Base;

namespace DalriRex.Base
{
    /// <summary>
    /// Кнопка отображающая состояние дискретного входа
    /// </summary>
    public partial class DiscreteInputButton : ToggleButton
    {
        public DiscreteInputButton()
        {
            InitializeComponent();
            this.Checked += new RoutedEventHandler(DiscreteInputButton_Checked);
        }

        void DiscreteInputButton_Checked(object sender, RoutedEventArgs e)
        {
            if (!this.IsChecked.GetValueOrDefault() && this.IsChecked.HasValue)
                InputTrigger = InputTriggerEnum.Hi;
        }

        #region InputTrigger

            /// <summary>
            /// Состояние входа
            /// </summary>
            [Description("Значение тригера")]
            public static readonly DependencyProperty InputTriggerProperty = DependencyProperty.Register("InputTrigger",
                typeof(QuaneDor.Info.Base.InputTriggerEnum), typeof(DiscreteInputButton), new System.Windows.FrameworkPropertyMetadata(QuaneDor.Info.Base.InputTriggerEnum.Hi,
                        new System.Windows.PropertyChangedCallback(OnInputTriggerPropertyChange)));

            /// <summary>
            /// Drives IsChecked: the button is unchecked only for Hi and checked for Lo and OnMove.
            /// The default is Hi, which matches ToggleButton's unchecked default, so no callback is
            /// needed at construction.
            /// </summary>
            public QuaneDor.Info.Base.InputTriggerEnum InputTrigger
            {
                get { return (QuaneDor.Info.Base.InputTriggerEnum)GetValue(InputTriggerProperty); }
                set { SetValue(InputTriggerProperty, value); }
            }

            /// <summary>
            /// This is the only place that sets IsChecked, because OnToggle below never calls the
            /// base toggle.
            /// </summary>
            private static void OnInputTriggerPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
            {
                if (!(d is DiscreteInputButton discreteInputButton))
                    return;
                if ((QuaneDor.Info.Base.InputTriggerEnum)e.NewValue != QuaneDor.Info.Base.InputTriggerEnum.Hi)
                    discreteInputButton.IsChecked = true;
                else
                    discreteInputButton.IsChecked = false;
            }
        #endregion

        #region IsON

        /// <summary>
        /// Состояние входа
        /// </summary>
        [Description("Состояние входа")]
        public static readonly DependencyProperty IsONProperty = DependencyProperty.Register("IsON",
            typeof(bool), typeof(DiscreteInputButton), new System.Windows.FrameworkPropertyMetadata(false));

        public bool IsON
        {
            get { return (bool)GetValue(IsONProperty); }
            set { SetValue(IsONProperty, value); }
        }
        #endregion

        #region IsReadoly

        /// <summary>
        /// Признак возможности ручного управления
        /// </summary>
        [Description("Read Only Mode")]
        public static readonly DependencyProperty IsRedonlyProperty = DependencyProperty.Register("IsRedonly",
            typeof(bool), typeof(DiscreteInputButton), new System.Windows.FrameworkPropertyMetadata(false));

        public bool IsRedonly
        {
            get { return (bool)GetValue(IsRedonlyProperty); }
            set { SetValue(IsRedonlyProperty, value); }
        }
        #endregion



        #region OnToggle

        /// <summary>
        /// Each click cycles through the modes Hi → Lo → OnMove → Hi. The base OnToggle is not
        /// called, so IsChecked follows only from the new InputTrigger through the property
        /// callback. With IsRedonly set, clicks change nothing. Any value outside these three cases
        /// is left as it is.
        /// </summary>
        protected override void OnToggle()
        {
            if (IsRedonly)
                return;
            switch (InputTrigger)
            {
                case InputTriggerEnum.Hi:
                    InputTrigger = InputTriggerEnum.Lo;
                    break;
                case InputTriggerEnum.Lo:
                    InputTrigger = InputTriggerEnum.OnMove;
                    break;
                case InputTriggerEnum.OnMove:
                    InputTrigger = InputTriggerEnum.Hi;
                    break;
            }

        }

        #endregion

    
    }

    

}

/*
 * A toggle button that shows a discrete output's state through two dependency properties, IsOpened
 * and IsClosed, which are kept as opposites. Setting either one makes its change callback set the
 * other to the inverse value. Their defaults, IsOpened true and IsClosed false, already agree, so
 * no syncing happens at construction. Clicks do not toggle the button, so its state changes only
 * when these properties are set, for example through bindings.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.ComponentModel;
using QuaneDor.Info.Base;


namespace DalriRex.Base
{
    /// <summary>
    /// Кнопка отображающая состояние дискретного выхода
    /// </summary>
    public partial class DiscreteOutputButton : ToggleButton
    {
        public DiscreteOutputButton()
        {
            InitializeComponent();
        }

        #region IsOpened

        /// <summary>
        /// Находится ли выход в разомкнутом состоянии
        /// </summary>
        [Description("Состояние выхода")]
        public static readonly DependencyProperty IsOpenedProperty = DependencyProperty.Register("IsOpened",
            typeof(bool), typeof(DiscreteOutputButton), new System.Windows.FrameworkPropertyMetadata(true,
                    new PropertyChangedCallback(OnIsOpenedPropertyChange)));

        public bool IsOpened
        {
            get { return (bool)GetValue(IsOpenedProperty); }
            set { SetValue(IsOpenedProperty, value); }
        }

        private static void OnIsOpenedPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is DiscreteOutputButton discreteOutputButton))
                return;

            // The partner is written only when it is not already the inverse, and that check ends
            // the back-and-forth. Example: IsOpened goes from true to false while IsClosed is
            // false, so IsClosed becomes true. The IsClosed callback then finds IsOpened is false,
            // not true, and stops.
            if (discreteOutputButton.IsClosed == (bool)e.NewValue)
                discreteOutputButton.IsClosed = !(bool)e.NewValue;
        }
        #endregion
        #region IsClosed


        [Description("Состояние выхода")]
        public static readonly DependencyProperty IsClosedProperty = DependencyProperty.Register("IsClosed",
            typeof(bool), typeof(DiscreteOutputButton), new System.Windows.FrameworkPropertyMetadata(false,
                    new PropertyChangedCallback(OnIsClosedPropertyChange)));

        public bool IsClosed
        {
            get { return (bool)GetValue(IsClosedProperty); }
            set { SetValue(IsClosedProperty, value); }
        }

        private static void OnIsClosedPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is DiscreteOutputButton discreteOutputButton))
                return;

            // Mirror of the IsOpened callback. Setting IsClosed to true makes IsOpened false, and
            // the nested IsOpened callback then sees IsClosed already true and stops.
            if (discreteOutputButton.IsOpened == (bool)e.NewValue)
                discreteOutputButton.IsOpened = !(bool)e.NewValue;
        }
        #endregion

        #region IsReadoly

                /// <summary>
                /// Признак возможности ручного управления
                /// </summary>
                [Description("Read Only Mode")]
                public static readonly DependencyProperty IsRedonlyProperty = DependencyProperty.Register("IsRedonly",
                    typeof(bool), typeof(DiscreteOutputButton), new System.Windows.FrameworkPropertyMetadata(false));



                public bool IsRedonly
                {
                    get { return (bool)GetValue(IsRedonlyProperty); }
                    set { SetValue(IsRedonlyProperty, value); }
                }
        #endregion
        #region OnToggle

        /// <summary>
        /// Left empty without calling the base, so a click never flips IsChecked.
        /// </summary>
        protected override void OnToggle()
        {
        }

        #endregion

    
    }

    

}

/*
 * Button with two bool properties, IsOpened and IsClosed, that are kept as opposites. Each change
 * callback flips the other property when the two would otherwise agree. The defaults, IsOpened
 * true and IsClosed false, start the pair consistent. IsRedonly is only stored, with no logic in
 * this class.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace DranoVan.Windows.Controls
{
    public class DigitalOutputButton : Button
    {
        [Description("Состояние выхода")]
        public static readonly DependencyProperty IsOpenedProperty = DependencyProperty.Register("IsOpened", typeof(bool), typeof(DigitalOutputButton), new FrameworkPropertyMetadata(true, OnIsOpenedPropertyChange));
        [Description("Состояние выхода")]
        public static readonly DependencyProperty IsClosedProperty = DependencyProperty.Register("IsClosed", typeof(bool), typeof(DigitalOutputButton), new FrameworkPropertyMetadata(false, OnIsClosedPropertyChange));
        static DigitalOutputButton()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DigitalOutputButton), new FrameworkPropertyMetadata(typeof(DigitalOutputButton)));
        }

        public bool IsOpened
        {
            get { return (bool)GetValue(IsOpenedProperty); }
            set { SetValue(IsOpenedProperty, value); }
        }

        static void OnIsOpenedPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var _this = d as DigitalOutputButton;
            if (_this == null)
            {
                return;
            }
            // Trace: setting IsOpened to false finds IsClosed also false, so IsClosed becomes
            // true. Its callback then sees IsOpened false, which differs from the new value true,
            // and stops, so the pair settles after one hop.
            if (_this.IsClosed == (bool)e.NewValue)
            {
                _this.IsClosed = !(bool)e.NewValue;
            }
        }

        public bool IsClosed
        {
            get { return (bool)GetValue(IsClosedProperty); }
            set { SetValue(IsClosedProperty, value); }
        }

        static void OnIsClosedPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var _this = d as DigitalOutputButton;
            if (_this == null)
            {
                return;
            }
            // Mirror of the IsOpened check; if the caller already holds the opposite value,
            // nothing is written, which ends the exchange.
            if (_this.IsOpened == (bool)e.NewValue)
            {
                _this.IsOpened = !(bool)e.NewValue;
            }
        }

        [Description("Read Only Mode")]
        public static readonly DependencyProperty IsRedonlyProperty = DependencyProperty.Register("IsRedonly", typeof(bool), typeof(DigitalOutputButton), new FrameworkPropertyMetadata(false));

        public bool IsRedonly
        {
            get { return (bool)GetValue(IsRedonlyProperty); }
            set { SetValue(IsRedonlyProperty, value); }
        }
    }
}

/*
 * Content control whose look is chosen by an Operate state that defaults to Hidden, with its
 * template taken from the theme style keyed on this type.
 */
using System.Windows;
using System.Windows.Controls;

namespace DranoVan.Windows.Controls
{

    public class MessageStatusBar : ContentControl
    {
        public enum OperateEnum
        {
            Stoped,
            Running,
            Blinking,
            Reverse,
            Collapsed,
            Hidden,

            // Names the shell (021) uses for the same states.
            Undefined = Hidden,
            /// <summary>
            /// Each alias has the same underlying number as its target, so Start and Running, or
            /// Finish and Stoped, cannot be told apart once stored, and ToString may return either
            /// name.
            /// </summary>
            Start = Running,
            Finish = Stoped
        }


        [System.ComponentModel.Description("OperateType")]
        public static readonly DependencyProperty OperateProperty = DependencyProperty.Register("Operate", typeof(OperateEnum), typeof(MessageStatusBar), new FrameworkPropertyMetadata(OperateEnum.Hidden));

        public OperateEnum Operate
        {
            get { return (OperateEnum)GetValue(OperateProperty); }
            set { SetValue(OperateProperty, value); }
        }


        static MessageStatusBar()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(MessageStatusBar), new FrameworkPropertyMetadata(typeof(MessageStatusBar)));
        }

        public MessageStatusBar()
        {
            this.Loaded += (sender, e) => { };
        }

    }
}

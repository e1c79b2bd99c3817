/*
 * Keeps a bindable AttachedWidth value in step with the attached element's actual width, so a
 * binding on it can follow layout size. A SizeChanged handler added in OnAttached writes the new
 * width back, but only after a large change.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Interactivity;

namespace DranoVan.RetomConfig.Base
{
    public class AttachedWidthBindingBehavior : Behavior<FrameworkElement>
    {

        [TypeConverter(typeof(LengthConverter))]
        public double AttachedWidth
        {
            get
            {
                // The property is registered as Object, so a bound value may arrive as something
                // other than a double. It is converted when possible and read as 0 otherwise.
                var val = GetValue(AttachedWidthProperty);
                if(val==null)return 0;
                if(val is double)return (double)val;
                if (_doubleConverter.CanConvertFrom(val.GetType()))
                   return (double)_doubleConverter.ConvertFrom(val);
                return 0;
            }
            set { SetValue(AttachedWidthProperty, value); }
        }

        private static DoubleConverter _doubleConverter=new DoubleConverter();
        

        [TypeConverter(typeof(LengthConverter))]
        public static readonly DependencyProperty AttachedWidthProperty = DependencyProperty.RegisterAttached(
            "AttachedWidth", typeof (Object), typeof (AttachedWidthBindingBehavior), new PropertyMetadata(default(double)));



        protected override void OnAttached()
        {
            AssociatedObject.SizeChanged += (sender, e) =>
                {
                    // Small changes are ignored. With 500 stored, an actual width of 580 leaves it
                    // alone, while 650 differs by more than 100 and is written.
                    if (AttachedWidth != AssociatedObject.ActualWidth &&
                        Math.Abs(AssociatedObject.ActualWidth - AttachedWidth) > 100)
                    {
                        AttachedWidth = AssociatedObject.ActualWidth;
                    }
                };
            base.OnAttached();
        }
    }
}

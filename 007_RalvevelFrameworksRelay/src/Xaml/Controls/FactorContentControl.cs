/*
 * Content controls that only add dependency properties for templates and bindings to read; neither
 * class has logic of its own. MeasurableContentControl derives from FactorContentControl, so it
 * carries Factor together with a measure type and a measure prefix.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ralvevel.Frameworks.Relay.Xaml.Controls
{
    public class FactorContentControl : ContentControl
    {
        /// <summary>
        /// Defaults to 1.0 when not set.
        /// </summary>
        public static readonly DependencyProperty FactorProperty = DependencyProperty.Register("Factor", typeof(double), typeof(FactorContentControl), new PropertyMetadata(1.0));
        public double Factor
        {
            set { SetValue(FactorProperty, value); }
            get { return (double)GetValue(FactorProperty); }
        }
    }

    public class MeasurableContentControl : FactorContentControl
    {
        /// <summary>
        /// The defaults are Measure.None and MeasurePrefix.Default. As dependency properties, both
        /// can be bound or set from styles like Factor.
        /// </summary>
        public static readonly DependencyProperty MeasureTypeProperty = DependencyProperty.Register("MeasureType", typeof(Models.Measures.Measure), typeof(MeasurableContentControl), new PropertyMetadata(Models.Measures.Measure.None));
        public static readonly DependencyProperty MeasurePrefixProperty = DependencyProperty.Register("MeasurePrefix", typeof(Models.Measures.MeasurePrefix), typeof(MeasurableContentControl), new PropertyMetadata(Models.Measures.MeasurePrefix.Default));

        public Models.Measures.Measure MeasureType
        {
            set { SetValue(MeasureTypeProperty, value); }
            get { return (Models.Measures.Measure)GetValue(MeasureTypeProperty); }
        }

        public Models.Measures.MeasurePrefix MeasurePrefix
        {
            set { SetValue(MeasurePrefixProperty, value); }
            get { return (Models.Measures.MeasurePrefix)GetValue(MeasurePrefixProperty); }
        }
    }
}

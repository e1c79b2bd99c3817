using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DranoVan.Windows.Resources;

namespace DranoVan.Windows.Controls
{
    /// <summary>
    /// Text box for a number. Its text is taken as Value when the box loses focus or Enter is
    /// pressed; a number outside [MinValue:MaxValue] is refused with a message and the last value
    /// comes back. MeasureString, MeasureItemsSource, MeasureValue and FixedPoint describe the
    /// unit and the digits shown after the point; boxes of one group keep one Selected box
    /// (TextBoxValidGroup).
    /// </summary>
    public class TextBoxValid : TextBox
    {
        /// <summary>
        /// Where the spin buttons of the box are shown.
        /// </summary>
        public enum SpinButton
        {
            None,
            Right,
            Left
        }

        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double), typeof(TextBoxValid),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        public static readonly DependencyProperty MinValueProperty =
            DependencyProperty.Register("MinValue", typeof(double), typeof(TextBoxValid), new PropertyMetadata(double.MinValue));

        public static readonly DependencyProperty MaxValueProperty =
            DependencyProperty.Register("MaxValue", typeof(double), typeof(TextBoxValid), new PropertyMetadata(double.MaxValue));

        public static readonly DependencyProperty SelectedProperty =
            DependencyProperty.Register("Selected", typeof(bool), typeof(TextBoxValid), new PropertyMetadata(false));

        public static readonly DependencyProperty MeasureStringProperty =
            DependencyProperty.Register("MeasureString", typeof(string), typeof(TextBoxValid), new PropertyMetadata(null));

        public static readonly DependencyProperty MeasureItemsSourceProperty =
            DependencyProperty.Register("MeasureItemsSource", typeof(object), typeof(TextBoxValid), new PropertyMetadata(null));

        public static readonly DependencyProperty MeasureValueProperty =
            DependencyProperty.Register("MeasureValue", typeof(double), typeof(TextBoxValid), new PropertyMetadata(1.0, OnValueChanged));

        public static readonly DependencyProperty FixedPointProperty =
            DependencyProperty.Register("FixedPoint", typeof(int), typeof(TextBoxValid), new PropertyMetadata(-1, OnValueChanged));

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public double MinValue
        {
            get { return (double)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        public double MaxValue
        {
            get { return (double)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        public bool Selected
        {
            get { return (bool)GetValue(SelectedProperty); }
            set { SetValue(SelectedProperty, value); }
        }

        public string MeasureString
        {
            get { return (string)GetValue(MeasureStringProperty); }
            set { SetValue(MeasureStringProperty, value); }
        }

        public object MeasureItemsSource
        {
            get { return GetValue(MeasureItemsSourceProperty); }
            set { SetValue(MeasureItemsSourceProperty, value); }
        }

        /// <summary>
        /// Scale of the shown number: the text is Value / MeasureValue.
        /// </summary>
        public double MeasureValue
        {
            get { return (double)GetValue(MeasureValueProperty); }
            set { SetValue(MeasureValueProperty, value); }
        }

        /// <summary>
        /// Digits after the point; a negative number shows the value as it is.
        /// </summary>
        public int FixedPoint
        {
            get { return (int)GetValue(FixedPointProperty); }
            set { SetValue(FixedPointProperty, value); }
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TextBoxValid)d).ShowValue();
        }

        private void ShowValue()
        {
            double scale = MeasureValue == 0 ? 1 : MeasureValue;
            double shown = Value / scale;
            Text = FixedPoint >= 0 ? shown.ToString("F" + FixedPoint, CultureInfo.CurrentCulture) : shown.ToString(CultureInfo.CurrentCulture);
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            Commit();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                Commit();
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Takes the text as the new Value; a text that is no number or is out of range brings
        /// the last value back.
        /// </summary>
        private void Commit()
        {
            if (IsReadOnly)
                return;
            double number;
            if (!double.TryParse(Text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                ShowValue();
                return;
            }
            double scale = MeasureValue == 0 ? 1 : MeasureValue;
            double value = number * scale;
            if (value < MinValue || value > MaxValue)
            {
                ILanguageResource res = LanguageResource.GetResource();
                DranoVan.Windows.Core.MessageBox.Show(Window.GetWindow(this),
                    string.Format(res.TextBoxValid_Error_RangeError_Message, number, MinValue / scale, MaxValue / scale),
                    res.TextBoxValid_Error_RangeError_Header, MessageBoxButton.OK, MessageBoxImage.Warning);
                ShowValue();
                return;
            }
            if (Value != value)
                Value = value;
            else
                ShowValue();
        }
    }
}

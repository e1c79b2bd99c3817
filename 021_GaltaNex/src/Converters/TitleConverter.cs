namespace GaltaNex.Converters
{
    #region

    using System;
    using System.Windows;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Data;

    #endregion

    /// <summary>
    ///     The title converter.
    /// </summary>
    public class TitleConverter : Freezable, IValueConverter
    {
        /// <summary>
        /// The title property.
        /// </summary>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
            "Title", 
            typeof(string), 
            typeof(TitleConverter), 
            new PropertyMetadata(null));

        /// <summary>
        ///     Gets or sets the title.
        /// </summary>
        public string Title
        {
            get
            {
                return (string)GetValue(TitleProperty);
            }

            set
            {
                SetValue(TitleProperty, value);
            }
        }

        /// <summary>
        /// The convert.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <param name="targetType">
        /// The target type.
        /// </param>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        /// <param name="culture">
        /// The culture.
        /// </param>
        /// <returns>
        /// The <see cref="object"/>.
        /// The value to be passed to the source object.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var values = value as IEnumerable<int>;
            if (values != null)
            {
                // Each number is followed by "; ", for example 1, 2, 3 gives "1; 2; 3; ".
                var str = string.Concat(values.Select(p => p + "; "));

                // An empty list gives an empty string; otherwise the last "; " is replaced by a
                // period, so "1; 2; 3; " becomes "1; 2; 3.".
                return string.IsNullOrEmpty(str) ? str : str.Substring(0, str.Length - 2) + ".";
            }

            // Values that are not integer lists pass through unchanged.
            return value;
        }

        /// <summary>
        /// The convert back.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <param name="targetType">
        /// The target type.
        /// </param>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        /// <param name="culture">
        /// The culture.
        /// </param>
        /// <returns>
        /// The <see cref="object"/>.
        /// </returns>
        /// <exception cref="NotSupportedException">
        /// Not supported
        /// </exception>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The text is for display only, so it cannot be turned back into a list.
            throw new NotSupportedException();
        }

        /// <summary>
        /// The create instance core.
        /// </summary>
        /// <returns>
        /// The <see cref="Freezable"/>.
        /// </returns>
        protected override Freezable CreateInstanceCore()
        {
            // Returns this same instance rather than a new one, so clones share one object.
            return this;
        }
    }
}

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DranoVan.Windows.Controls.Converters
{
	/// <summary>
	/// Convert a column width into a viewport value (x: 0, y: 0, w: 1, h: changeable).
	/// </summary>
	public class ColumnViewportConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
		    // A null value converts to 0; a value that cannot be converted to a double throws.
		    double width = System.Convert.ToDouble(value);
			// The width goes into the height slot: 25 gives (0, 0, 1, 25). A negative width makes
			// Rect throw.
		    return new Rect(0, 0, 1, width);
		}

	    /// <summary>
	    /// One-way only; any attempt to push a value back throws.
	    /// </summary>
	    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
		    throw new NotSupportedException("Source shouldn't be updated");
		}
	}
}

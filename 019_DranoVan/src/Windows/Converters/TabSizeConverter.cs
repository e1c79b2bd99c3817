/*
 * Works out one tab's size from a bound count (values[0]), a total size (values[1]) and an
 * optional zero-based index (values[2]). It divides the size by the count and truncates, then
 * shrinks the last tab when the split comes out exact; any result of 1 or less becomes 0.
 */
using System;
using System.Linq;
using System.Windows;

namespace DranoVan.Windows.Converters
{
    public class TabSizeConverter : Base.MultiConvertorBase
    {
        public override object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (RetBase.Tools.DesignMode.IsInDesignMode) return null;

            if (values.Count() < 2 || values[0] == null || values[1] == null ||
                values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue)
                return 0;

            int cell = (int) values[0];

            if (cell == 0) return 0;

            double size = (double) values[1];
            double tabsize = cell == 1 ? (double) values[1] : Math.Truncate(size / cell);

            if (values.Count() == 3 && values[2] != DependencyProperty.UnsetValue && cell > 1)
            {
                var last = ((int) values[2]) + 1;
                // Three tabs over 99 get 33 each, and 3*33 equals 99, so index 2 gets
                // Truncate(99-66-1)=32. Over 100 the product 99 differs from 100, so 33 stays.
                if (last == cell && Math.Abs(cell*tabsize - size) < 0.000001)
                {
                    tabsize = Math.Truncate(size - tabsize*(cell - 1) - 1);
                }
            }

            return tabsize <= 1 ? 0d : tabsize;
        }
    }
}

/*
 * Turns an integer time-assessment result into localized text for one-way binding. The Failed
 * result code maps to NotOK, any positive integer maps to OK, and every other input, including
 * non-integers and null, maps to Empty.
 */
using Ralvevel.Frameworks.Relay.Models.Results;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Ralvevel.Frameworks.Relay.Xaml.Converters
{
    /// <summary>
    /// Конвертер, который преобразует результат временной метрики (int) в локализованное представление результата
    /// </summary>
    public class TimeAssesmentResultConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is int)
            {
                switch ((int)value)
                {
                    // This case is tested before the positive-value guard.
                    case (int)global::Sequencer.emAssessmentResultType.Failed:
                        return ResultLocalization.NotOK().GetValue(null, false);
                    // Any positive code counts as OK, for example 3 gives OK.
                    case int k when k > 0:
                        return ResultLocalization.OK().GetValue(null, false);
                }
            }
            // Non-int values and ints matching neither case reach this line and show Empty.
            return ResultLocalization.Empty().GetValue(null, false);
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The conversion is display-only, so writing a value back throws.
            throw new NotSupportedException();
        }
    }
}

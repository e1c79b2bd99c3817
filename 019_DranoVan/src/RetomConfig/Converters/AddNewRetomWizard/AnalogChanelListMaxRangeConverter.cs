/*
 * Reduces a list of analog channels to a (min, max) magnitude tuple taken from the first channel
 * only. Its AC ranges (IsDC false) are scanned first, and all ranges are used when there are none.
 * A channel without ranges reports its own Magnitude limits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaneDor.Info.Base;
using DranoVan.Windows.Base;

namespace DranoVan.RetomConfig.Converters.AddNewRetomWizard
{
    public class AnalogChanelListMaxRangeConverter : ConvertorBase
    {
        public override object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var analogues = value as IEnumerable<IAnalogInfo>;
            // A null or empty sequence is returned unchanged rather than as a tuple.
            if (analogues == null || analogues.Count() == 0)
            {
                return value;
            }

            var analogInfos = analogues as IAnalogInfo[] ?? analogues.ToArray();

            IList<AnalogRange> rangeList = analogInfos.First().RangeList;
            if (rangeList == null || rangeList.Count == 0)
            {
                return new Tuple<double, double>(analogInfos.First().Magnitude.Min, analogInfos.First().Magnitude.Max);
            }

            // NaN marks that no range has been seen yet, so the first range seeds both bounds. For
            // example, AC ranges 0–10 and 0–50 plus a DC range 0–200 give (0, 50). With only the
            // DC range, the fallback loop gives (0, 200).
            double minResult = double.NaN;
            double maxResult = double.NaN;
            foreach (var analogRange in rangeList.Where(p=>!p.IsDC))
            {
                minResult = double.IsNaN(minResult) ? 
                    analogRange.Magnitude.MinValue : 
                    Math.Min(minResult, analogRange.Magnitude.MinValue);
                maxResult = double.IsNaN(maxResult) ? analogRange.Magnitude.MaxValue : Math.Max(maxResult, analogRange.Magnitude.MaxValue);
            }
            if (double.IsNaN(minResult) || double.IsNaN(maxResult))
            {
                foreach (var analogRange in rangeList)
                {
                    minResult = double.IsNaN(minResult) ? analogRange.Magnitude.MinValue : Math.Min(minResult, analogRange.Magnitude.MinValue);
                    maxResult = double.IsNaN(maxResult) ? analogRange.Magnitude.MaxValue : Math.Max(maxResult, analogRange.Magnitude.MaxValue);
                }
            }

            return new Tuple<double, double>(minResult, maxResult);
        }
    }
}

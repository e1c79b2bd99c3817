/*
 * Holds a tolerance as a relative part in percent and an absolute part, where NaN marks a part
 * that is not set, and formats both for display. Static helpers compare a result with a setting or
 * apply an offset to a setting. The offset helpers first compute in decimal and fall back to plain
 * double arithmetic when decimal conversion overflows. Property setters go through the base
 * class's SetStructureProperty.
 */
using Ralvevel.Frameworks.Relay.ComponentModel;
using System;
using System.ComponentModel;
using System.Runtime;

namespace Ralvevel.Frameworks.Relay.Models.Tolerances
{
    [TypeConverter(typeof(DeviationTypeConverter))]
    public class Deviation : NotificationBaseStructure
    {
        public static double GetRelativeDeviation(double setting, double result)
        {
            // The deviation is given in percent of the setting and rounded to two decimals, e.g.
            // setting 200 and result 210 give 10 / 200 * 100 = 5. A zero setting yields NaN
            // because no percentage exists.
            return setting != 0 ? Math.Round(((result - setting) / setting * 100.0), 2) : double.NaN;
        }

        public static double GetAbsoluteDeviation(double setting, double result)
        {
            try
            {
                // Decimal subtraction keeps results such as 0.3 - 0.1 at 0.2. The catch handles
                // NaN, infinite or out-of-range values, which the decimal constructor rejects, and
                // returns the double difference instead.
                return (double)(decimal.Subtract(new decimal(result), new decimal(setting)));
            }
            catch
            {
                return result - setting;
            }
        }

        public static double GetRelativeOffset(double setting, double offset)
        {
            // Infinite inputs skip the decimal path because the conversion would throw. NaN still
            // enters the try, and its OverflowException leads to the double formula below.
            if (!(double.IsInfinity(setting) || double.IsInfinity(offset)))
            {
                try
                {
                    // This gives the target value after a percentage offset, e.g. setting 50 and
                    // offset 10 give 110 * 50 / 100 = 55.
                    return (double)((new decimal(100) + new decimal(offset)) * new decimal(setting) / new decimal(100));
                }
                catch (OverflowException) { }
            }

            return (100 + offset) * setting / 100.0;
        }

        public static double GetRelativeDeviationOffset(double setting, double offset)
        {
            if (!(double.IsInfinity(setting) || double.IsInfinity(offset)))
            {
                try
                {
                    // Unlike GetRelativeOffset, this returns only the offset amount, e.g. setting
                    // 50 and offset 10 give 5.
                    return (double)(new decimal(offset) * new decimal(setting) / new decimal(100));
                }
                catch (OverflowException) { }
            }

            return offset * setting / 100.0;
        }

        public static double GetAbsoluteOffset(double setting, double offset)
        {
            if (!(double.IsInfinity(setting) || double.IsInfinity(offset)))
            {
                try
                {
                    return (double)(decimal.Add(new decimal(setting), new decimal(offset)));
                }
                catch (OverflowException) { }
            }

            return setting + offset;
        }

        private double _Relative;
        public double Relative { get { return _Relative; } set { SetStructureProperty("Relative", value, ref _Relative); } }

        private double _Absolute;
        public double Absolute { get { return _Absolute; } set { SetStructureProperty("Absolute", value, ref _Absolute); } }

        /// <summary>
        /// With both parts NaN, GetDisplayValue returns an empty string.
        /// </summary>
        public Deviation()
            : this(double.NaN, double.NaN)
        { }

        public Deviation(double relative, double absolute)
        {
            _Relative = relative;
            _Absolute = absolute;
        }

        /// <summary>
        /// The factor scales only the absolute part. With an absolute part of 0.5, a relative part
        /// of 2 and a factor of 1000, the text is the converted 500, then ";", then the converted 2
        /// and "%".
        /// </summary>
        public string GetDisplayValue(double factor = 1.0)
        {
            string absolute = double.IsNaN(Absolute) ? "" : ConvertionHelper.ConvertToString(Absolute * factor);
            string relative = double.IsNaN(Relative) ? "" : ConvertionHelper.ConvertToString(Relative);
            if (double.IsNaN(Absolute) && double.IsNaN(Relative))
            {
                return "";
            }
            else if (double.IsNaN(Absolute))
            {
                return relative + "%";
            }
            else if (double.IsNaN(Relative))
            {
                return absolute;
            }
            else
            {
                return absolute + ";" + relative + "%";
            }
        }
    }
}

/*
 * Builds a numeric test result from a setting, a tolerance and one or more raw measurements, and
 * grades it while it is being constructed. Every public constructor except the parameterless one
 * leads into the constructor that takes object[] and ToleranceReduced. That constructor stores the
 * inputs, then passes a single value to SetSingleValue or several values to SetMultiValue. Both
 * paths turn a null, a LocalString or an unconvertible entry into an error state. Otherwise they
 * compute a Deviation through ToleranceHelper and set Success or NotOK, and Invert flips the
 * outcome. An empty value array skips grading, so this class sets no state for it.
 */
using Ralvevel.Frameworks.Relay.Models.Tolerances;
using Ralvevel.Frameworks.Relay.Numeric;

namespace Ralvevel.Frameworks.Relay.Models.Results
{
    [System.ComponentModel.TypeConverter(typeof(ResultNumericTypeConverter))]
    public class ResultNumeric : Result
    {
        /// <summary>
        /// Setting stays 0 and Tolerance stays null, because the readonly tolerance field is only
        /// assigned by the main constructor, and no grading runs.
        /// </summary>
        public ResultNumeric()
        {
            _Values = new object[0];
        }

        /// <summary>
        /// Wraps the LocalString as the only value, so SetSingleValue reports ExtendError with it;
        /// the null tolerance becomes an empty ToleranceReduced.
        /// </summary>
        public ResultNumeric(double setting, LocalString errorString, LocalString description = null, LocalString descriptionExtended = null, bool invert = false)
            : this(setting, new object[] { errorString }, (ToleranceReduced)null, description, descriptionExtended, invert)
        { }

        public ResultNumeric(double setting, string measurmentString, ToleranceReduced tolerance, LocalString description = null, LocalString descriptionExtended = null, bool invert = false)
            : this(setting, new object[] { measurmentString }, tolerance, description, descriptionExtended, invert)
        { }

        public ResultNumeric(double setting, double measurmentValue, ToleranceReduced tolerance, LocalString description = null, LocalString descriptionExtended = null, bool invert = false)
            : this(setting, new object[] { measurmentValue }, tolerance, description, descriptionExtended, invert)
        { }

        /// <summary>
        /// Reduces the full Tolerance against the setting through ToleranceHelper.Reduce before
        /// reaching the main constructor.
        /// </summary>
        public ResultNumeric(double setting, object[] measurments, Tolerance tolerance, LocalString description = null, LocalString descriptionExtended = null, bool invert = false)
            : this(setting, measurments, ToleranceHelper.Reduce(tolerance, setting), description, descriptionExtended, invert)
        { }

        public ResultNumeric(double setting, object[] measurments, ToleranceReduced tolerance, LocalString description = null, LocalString descriptionExtended = null, bool invert = false)
            : base(description, descriptionExtended)
        {
            this._Setting = setting;
            // A null tolerance or null measurements are replaced with empty objects, so grading
            // and the Values property never see null.
            this._Tolerance = tolerance ?? new ToleranceReduced();
            this._Values = measurments ?? new object[0];
            this._Invert = invert;

            if (_Values.Length == 1)
            {
                SetSingleValue(_Values[0]);
            }

            else if (_Values.Length > 1)
            {
                SetMultiValue(_Values);
            }
        }

        private readonly double _Setting;
        public double Setting { get { return _Setting; } }

        private readonly ToleranceReduced _Tolerance;
        public ToleranceReduced Tolerance { get { return _Tolerance; } }

        private double _Measurment;
        public double Measurment { get { return _Measurment; } }

        private double _MeasurmentDeviation;
        public double MeasurmentDeviation { get { return _MeasurmentDeviation; } }
        
        private Deviation _Deviation;
        public Deviation Deviation { get { return _Deviation; } }

        private readonly object[] _Values;
        public object[] Values { get { return _Values; } }

        private readonly bool _Invert;
        public bool Invert { get { return _Invert; } }

        private void SetSingleValue(object value)
        {
            if (value == null)
            {
                SetState(ResultState.Error, null);
                return;
            }

            else if (value is LocalString)
            {
                SetState(ResultState.ExtendError, (LocalString)value);
                return;
            }

            else if (!(value is string ? ConvertionHelper.TryConvertToDouble((string)value, out _Measurment) : ConvertionHelper.TryConvert<double>(value, out _Measurment)))
            {
                SetState(ResultState.ExtendError, ConvertionHelper.ConvertToString(value));
                return;
            }

            bool afterTolerance;
            _Deviation = ToleranceHelper.GetDeviation(_Tolerance, _Setting, _Measurment, out afterTolerance);

            // The state is afterTolerance XOR Invert: true with Invert false gives Success, true
            // with Invert true gives NotOK, false with Invert true gives Success. The error paths
            // above return before this point and leave Deviation unassigned.
            SetState(afterTolerance ^ _Invert ? ResultState.Success : ResultState.NotOK);
        }

        private void SetMultiValue(object[] values)
        {
            int count = values.Length;

            double d;
            double min = double.PositiveInfinity;
            double max = double.NegativeInfinity;

            object item;

            // Stops at the first bad element with the same rules as SetSingleValue; valid entries
            // only update the running min and max.
            for (int i = 0; i < count; i++)
            {
                item = values[i];

                if (item == null)
                {
                    SetState(ResultState.Error, null);
                    return;
                }

                else if (item is LocalString)
                {
                    SetState(ResultState.ExtendError, (LocalString)item);
                    return;
                }

                else if (!(item is string ? ConvertionHelper.TryConvertToDouble((string)item, out d) : ConvertionHelper.TryConvert<double>(item, out d)))
                {
                    SetState(ResultState.ExtendError, ConvertionHelper.ConvertToString(item));
                    return;
                }

                if (d > max)
                {
                    max = d;
                }

                if (d < min)
                {
                    min = d;
                }
            }

            // Midpoint and half-range are worked out in decimal, so readings 0.1, 0.2 and 0.4 give
            // min 0.1, max 0.4, Measurment 0.25 and MeasurmentDeviation 0.15 as exact decimals.
            try
            {
                decimal dmax = new decimal(max);
                decimal dmid = (new decimal(min) + dmax) / 2m;

                _Measurment = (double)dmid;
                _MeasurmentDeviation = (double)(dmax - dmid);
            }

            catch
            {
                // new decimal(double) throws OverflowException for NaN, infinities or magnitudes
                // beyond decimal range, so the same figures are computed in double instead.
                _Measurment = (min + max) / 2;
                _MeasurmentDeviation = max - _Measurment;
            }

            bool afterTolerance;
            // Grading uses the value NumericHelper.GetFarthest returns for the setting, max and
            // min, not the midpoint stored in Measurment.
            _Deviation = ToleranceHelper.GetDeviation(_Tolerance, _Setting, NumericHelper.GetFarthest(_Setting, max, min), out afterTolerance);

            SetState(afterTolerance ^ _Invert ? ResultState.Success : ResultState.NotOK);
        }
    }
}

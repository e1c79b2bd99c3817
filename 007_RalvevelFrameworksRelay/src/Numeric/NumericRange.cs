/*
 * Numeric range with a minimum, a maximum and a step, each raising change notification through
 * SetStructureProperty when set. Text conversion goes through NumericRangeTypeConverter. IsLimited
 * passes a value and the three bounds to LimiterHelper, which returns its adjusted value through
 * the out parameter.
 */
using Ralvevel.Frameworks.Relay.ComponentModel;
using System;

namespace Ralvevel.Frameworks.Relay.Numeric
{
    [global::System.ComponentModel.TypeConverter(typeof(NumericRangeTypeConverter))]
    public class NumericRange : NotificationBaseStructure, ICloneable
    {
        private double _Min;

        private double _Max;

        private double _Step;

        /// <summary>
        /// The default range is unbounded on both sides, with a step of 0.
        /// </summary>
        public NumericRange()
            : this(double.NegativeInfinity, double.PositiveInfinity, 0)
        {
        }

        public NumericRange(double min, double max, double step)
        {
            // Values are stored as given, without putting min and max in order or checking the
            // step.
            _Min = min;
            _Max = max;
            _Step = step;
        }

        public double Min
        {
            get { return _Min; }
            set { this.SetStructureProperty("Min", value, ref _Min); }
        }

        public double Max
        {
            get { return _Max; }
            set { this.SetStructureProperty("Max", value, ref _Max); }
        }

        public double Step
        {
            get { return _Step; }
            set { this.SetStructureProperty("Step", value, ref _Step); }
        }

        #region ICloneable Members

        public object Clone()
        {
            return new NumericRange(_Min, _Max, _Step);
        }

        #endregion

        public bool? IsLimited(double value, out double result)
        {
            return LimiterHelper.IsLimited(value, _Min, _Max, _Step, out result);
        }
    }
}

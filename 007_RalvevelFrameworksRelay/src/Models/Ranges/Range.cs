/*
 * Holds a closed numeric range with a Type tag that says how it is written; the factory methods
 * set Min and Max from that tag and use infinities for open sides. Queries test membership and
 * overlap, Intersection builds a new Normal range, and ForEach samples evenly spaced points. The
 * constructor does not compare Type with the bounds, and the text form comes from
 * RangeTypeConverter.
 */
using Ralvevel.Frameworks.Relay.ComponentModel;
using System;

namespace Ralvevel.Frameworks.Relay.Models.Ranges
{
    /// <summary>
    /// Диапазон [Min; Max] с видом записи Type. Symmetrical(v) - [-v; v], Full - (-∞; +∞),
    /// Greater(v) - [v; +∞), Lesser(v) - (-∞; v]. Диапазон [0; 0] считается пустым.
    /// </summary>
    [global::System.ComponentModel.TypeConverter(typeof(RangeTypeConverter))]
    public class Range : NotificationBaseStructure, ICloneable
    {
        private double _Min;

        private double _Max;

        private RangeType _Type;

        public Range()
            : this(RangeType.Full, double.NegativeInfinity, double.PositiveInfinity)
        {
        }

        public Range(RangeType type, double min, double max)
        {
            _Type = type;
            _Min = min;
            _Max = max;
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

        public RangeType Type
        {
            get { return _Type; }
            set { this.SetStructureProperty("Type", value, ref _Type); }
        }

        public static Range Normal(double min, double max)
        {
            return new Range(RangeType.Normal, min, max);
        }

        public static Range Symmetrical(double value)
        {
            // The sign is dropped, so Symmetrical(-5) and Symmetrical(5) both give [-5; 5].
            value = Math.Abs(value);
            return new Range(RangeType.Symmetrical, -value, value);
        }

        public static Range Full()
        {
            return new Range(RangeType.Full, double.NegativeInfinity, double.PositiveInfinity);
        }

        public static Range Greater(double value)
        {
            return new Range(RangeType.Greater, value, double.PositiveInfinity);
        }

        public static Range Lesser(double value)
        {
            return new Range(RangeType.Lesser, double.NegativeInfinity, value);
        }

        public bool IsEmpty()
        {
            // Only the exact bounds 0 and 0 count as empty; other ranges, whatever their bounds,
            // are not reported empty here.
            return _Min == 0 && _Max == 0;
        }

        public bool Contains(double value)
        {
            return value >= _Min && value <= _Max;
        }

        /// <summary>
        /// Пересечение диапазонов; null, если они не пересекаются.
        /// </summary>
        public Range Intersection(Range range)
        {
            // Example: [0; 10] with [5; 20] gives [5; 10], and touching ranges [0; 5] and [5; 9]
            // give the single point [5; 5]. The result is always of Type Normal, whatever the
            // inputs were.
            double min = Math.Max(_Min, range._Min);
            double max = Math.Min(_Max, range._Max);
            return min <= max ? Normal(min, max) : null;
        }

        /// <summary>
        /// True when the ranges have at least one common point.
        /// </summary>
        public bool IntersectWith(Range range)
        {
            // Uses the same test as Intersection without building a range, so [0; 5] and [5; 9]
            // overlap at 5.
            return _Min <= range._Max && range._Min <= _Max;
        }

        /// <summary>
        /// Calls the action for count points spread evenly from Min to Max (both included).
        /// </summary>
        public void ForEach(uint count, Action<double> action)
        {
            // A single point gives Min alone; without this branch the step would be divided by
            // zero. With count 0 the loop below never runs.
            if (count == 1)
            {
                action(_Min);
                return;
            }

            double step = (_Max - _Min) / (count - 1);
            // Example: [0; 10] with count 5 gives step 2.5 and the points 0, 2.5, 5, 7.5, 10. The
            // last point is taken as Max itself, so rounding in step times i cannot miss the upper
            // bound.
            for (uint i = 0; i < count; i++)
                action(i == count - 1 ? _Max : _Min + step * i);
        }

        /// <summary>
        /// A copy with both bounds multiplied by the factor.
        /// </summary>
        public Range Copy(double factor = 1)
        {
            // Type is kept as it is; with factor 1000, [0.5; 2] becomes [500; 2000].
            return new Range(_Type, _Min * factor, _Max * factor);
        }

        public object Clone()
        {
            // Gives the same Type and bounds as Copy(1), as a new object.
            return new Range(_Type, _Min, _Max);
        }

        public override string ToString()
        {
            return RangeTypeConverter.ToString(this);
        }
    }
}

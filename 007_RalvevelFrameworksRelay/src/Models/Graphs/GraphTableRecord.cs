/*
 * Pairs an x value from a graph table with a numeric result. The result can be passed in directly
 * or built from a setting, a measured result and an optional tolerance reduced at that x value.
 */
using Ralvevel.Frameworks.Relay.Models.Results;
using Ralvevel.Frameworks.Relay.Models.Tolerances;

namespace Ralvevel.Frameworks.Relay.Models.Graphs
{
    public class GraphTableRecord
    {
        public GraphTableRecord(double value, ResultNumeric result)
        {
            Value = value;
            Result = result;
        }

        /// <summary>
        /// Without a tolerance, a default ToleranceReduced is used; otherwise the tolerance is
        /// reduced at this record's value.
        /// </summary>
        public GraphTableRecord(double value, double setting, double result, Tolerance tolerance = null)
            : this(value, new ResultNumeric(setting, result, tolerance == null ? new ToleranceReduced() : ToleranceHelper.Reduce(tolerance, value), null, null))
        {
        }

        /// <summary>
        /// Uses the setting as both setting and result, and passes the inverse of isValid to
        /// ResultNumeric.
        /// </summary>
        public GraphTableRecord(double value, double setting, bool isValid)
            : this(value, new ResultNumeric(setting, setting, new ToleranceReduced(), null, null, !isValid))
        {
        }

        public bool? Unchecked { get; set; }

        public double Value { get; private set; }

        public ResultNumeric Result { get; private set; }
    }
}

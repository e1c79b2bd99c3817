/*
 * Declares a composable unit, exported as a Node, that holds a NumericRange value tagged with a
 * Measure. When no description is passed, it falls back to the localized NumericRange unit name,
 * and it always reports that it has default value data.
 */
using Ralvevel.Frameworks.Relay.Models.Measures;
using Ralvevel.Frameworks.Relay.Numeric;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic
{
    [System.ComponentModel.Composition.Export(typeof(Node))]
    public class NumericRangeUnit : MeasurableUnit<NumericRange>
    {
        #region constructor
        public NumericRangeUnit()
            : this(null, null, null, Measure.None)
        {
        }
        public NumericRangeUnit(string id, LocalString description = null, LocalString descriptionExtended = null, Measure measure = Measure.None,
            bool isActive = true, NumericRange data = null)
            : base(id, description ?? BaseLocalization.Unit.NumericRange(), descriptionExtended, measure, isActive, data)
        {

        }
        protected override bool HasDefaultValueData()
        {
            return true;
        }
        #endregion
    }
}

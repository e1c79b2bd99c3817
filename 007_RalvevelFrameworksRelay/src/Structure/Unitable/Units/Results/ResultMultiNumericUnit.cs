/*
 * Unit holding a ResultMultiNumeric result with a measure. It adds only a default description to
 * what ResultUnitMeasurableBase provides, and the Export attribute makes it available to MEF
 * composition as a Node.
 */
using Ralvevel.Frameworks.Relay.Models.Measures;
using Ralvevel.Frameworks.Relay.Models.Results;
using Ralvevel.Frameworks.Relay.Models.Tolerances;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using System.ComponentModel.Composition;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Results
{
    [Export(typeof(Node))]
    public class ResultMultiNumericUnit : ResultUnitMeasurableBase<ResultMultiNumeric>
    {
        #region Ctors

        public ResultMultiNumericUnit() : this(null) { }

        /// <summary>
        /// The measure defaults to None and is passed on to the measurable base.
        /// </summary>
        public ResultMultiNumericUnit(string id, LocalString description = null, LocalString descriptionExtended = null, Measure measure = Measure.None, bool isActive = true, ResultMultiNumeric data = null) :
            base(id,
                description ?? BaseLocalization.Unit.Result.MultiNumeric(),
                descriptionExtended,
                measure,
                isActive,
                data
                )
        { }
        #endregion
    }
}

/*
 * Unit holding a single ResultString result, adding only its default description and the MEF Node
 * export on top of ResultUnitBase.
 */
using Ralvevel.Frameworks.Relay.Models.Results;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using System.ComponentModel.Composition;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Results
{
    [Export(typeof(Node))]
    public class ResultStringUnit : ResultUnitBase<ResultString>
    {
        #region Ctors

        public ResultStringUnit() : this(null) { }

        /// <summary>
        /// Only description has a default; descriptionExtended and data go to the base as given.
        /// </summary>
        public ResultStringUnit(string id, LocalString description = null, LocalString descriptionExtended = null, bool isActive = true, ResultString data = null) :
            base(id,
                description ?? BaseLocalization.Unit.Result.String(),
                descriptionExtended,
                isActive, data
                )
        { }

        #endregion
    }
}

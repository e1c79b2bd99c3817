/*
 * Unit holding a ResultMultiString result. It only supplies a default description and registers
 * itself for MEF as a Node, leaving its behaviour to ResultUnitBase.
 */
using Ralvevel.Frameworks.Relay.Models.Results;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using System.ComponentModel.Composition;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Results
{
    [Export(typeof(Node))]
    public class ResultMultiStringUnit : ResultUnitBase<ResultMultiString>
    {
        #region Ctors

        /// <summary>
        /// The parameterless constructor passes a null id.
        /// </summary>
        public ResultMultiStringUnit() : this(null) { }

        public ResultMultiStringUnit(string id, LocalString description = null, LocalString descriptionExtended = null, bool isActive = true, ResultMultiString data = null) :
            base(id,
                description ?? BaseLocalization.Unit.Result.MultiString(),
                descriptionExtended,
                isActive,
                data
                )
        { }
        #endregion
    }
}

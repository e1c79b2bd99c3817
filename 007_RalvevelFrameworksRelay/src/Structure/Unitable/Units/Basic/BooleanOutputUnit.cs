/*
 * Exports, through MEF as a Node, an output connector unit for BooleanOutput data, adding only
 * constructors to OutputConnectorUnit.
 */
using System.ComponentModel.Composition;
using Ralvevel.Frameworks.Relay.Models.Connectors;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic
{
    [Export(typeof (Node))]
    public class BooleanOutputUnit :
        OutputConnectorUnit<BooleanOutput>
    {
        #region Construction

        /// <summary>
        /// MEF needs this parameterless constructor to create the part; it forwards a null id.
        /// </summary>
        public BooleanOutputUnit()
            : this(null)
        {
        }

        /// <summary>
        /// A null description is replaced by the localized boolean output label; data reaches the
        /// base as given, even when null.
        /// </summary>
        public BooleanOutputUnit(string id,
                                 LocalString description = null,
                                 LocalString descriptionExtended = null,
                                 bool isActive = true,
                                 BooleanOutput data = null)
            : base(id, description ?? BaseLocalization.Unit.Output.Boolean(), descriptionExtended, isActive, data)
        {
        }

        #endregion
    }
}

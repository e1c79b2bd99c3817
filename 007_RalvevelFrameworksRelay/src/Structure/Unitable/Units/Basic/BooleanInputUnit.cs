/*
 * Exports, through MEF as a Node, an input connector unit for BooleanInput data that adds only
 * constructors to InputConnectorUnit.
 */
using System.ComponentModel.Composition;
using Ralvevel.Frameworks.Relay.Models.Connectors;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic
{
    [Export(typeof (Node))]
    public class BooleanInputUnit :
        InputConnectorUnit<BooleanInput>
    {
        #region Construction

        /// <summary>
        /// The parameterless constructor lets MEF create the part; it forwards a null id.
        /// </summary>
        public BooleanInputUnit()
            : this(null)
        {
        }

        /// <summary>
        /// A null description falls back to the localized boolean input label; data goes to the
        /// base unchanged, null included.
        /// </summary>
        public BooleanInputUnit(string id,
                                LocalString description = null,
                                LocalString descriptionExtended = null,
                                bool isActive = true,
                                BooleanInput data = null)
            : base(id, description ?? BaseLocalization.Unit.Input.Boolean(), descriptionExtended, isActive, data)
        {
        }

        #endregion
    }
}

/*
 * Exports, through MEF as a Node, an input connector unit for AnalogUInput data that defines only
 * constructors over InputConnectorUnit.
 */
using System.ComponentModel.Composition;
using Ralvevel.Frameworks.Relay.Models.Connectors;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic
{
    [Export(typeof (Node))]
    public class AnalogUInputUnit :
        InputConnectorUnit<AnalogUInput>
    {
        #region Construction

        /// <summary>
        /// MEF needs this parameterless constructor to create the part; it forwards a null id.
        /// </summary>
        public AnalogUInputUnit()
            : this(null)
        {
        }

        /// <summary>
        /// A null description falls back to the label from BaseLocalization.Unit.Input.U(); data
        /// reaches the base unchanged, null included.
        /// </summary>
        public AnalogUInputUnit(string id,
                                LocalString description = null,
                                LocalString descriptionExtended = null,
                                bool isActive = true,
                                AnalogUInput data = null)
            : base(id, description ?? BaseLocalization.Unit.Input.U(), descriptionExtended, isActive, data)
        {
        }

        #endregion
    }
}

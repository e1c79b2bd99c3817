/*
 * Exports, through MEF as a Node, an input connector unit for AnalogIInput data that adds only
 * constructors to InputConnectorUnit.
 */
using System.ComponentModel.Composition;
using Ralvevel.Frameworks.Relay.Models.Connectors;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic
{
    [Export(typeof (Node))]
    public class AnalogIInputUnit :
        InputConnectorUnit<AnalogIInput>
    {
        #region Construction

        /// <summary>
        /// MEF creates the part through this parameterless constructor, which forwards a null id.
        /// </summary>
        public AnalogIInputUnit()
            : this(null)
        {
        }

        /// <summary>
        /// A null description falls back to the label from BaseLocalization.Unit.Input.I(); data
        /// goes to the base unchanged, null included.
        /// </summary>
        public AnalogIInputUnit(string id,
                                LocalString description = null,
                                LocalString descriptionExtended = null,
                                bool isActive = true,
                                AnalogIInput data = null)
            : base(id, description ?? BaseLocalization.Unit.Input.I(), descriptionExtended, isActive, data)
        {
        }

        #endregion
    }
}

/*
 * Exports, through MEF as a Node, an input connector unit for CharacteristicInput data, defining
 * only constructors over InputConnectorUnit.
 */
using System.ComponentModel.Composition;
using Ralvevel.Frameworks.Relay.Models.Connectors;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic
{
    [Export(typeof (Node))]
    public class CharacteristicInputUnit :
        InputConnectorUnit<CharacteristicInput>
    {
        #region Construction

        /// <summary>
        /// MEF creates the part through this parameterless constructor, which forwards a null id to
        /// the full constructor.
        /// </summary>
        public CharacteristicInputUnit()
            : this(null)
        {
        }

        /// <summary>
        /// A null description falls back to the localized characteristic input label; data goes to
        /// the base unchanged, null included.
        /// </summary>
        public CharacteristicInputUnit(string id,
                                       LocalString description = null,
                                       LocalString descriptionExtended = null,
                                       bool isActive = true,
                                       CharacteristicInput data = null)
            : base(id, description ?? BaseLocalization.Unit.Input.Characteristic(), descriptionExtended, isActive,
                data)
        {
        }

        #endregion
    }
}

/*
 * Exports, through MEF as a Node, an input connector unit for EnumInput data that adds only
 * constructors to InputConnectorUnit.
 */
using System.ComponentModel.Composition;
using Ralvevel.Frameworks.Relay.Models.Connectors;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic
{
    [Export(typeof (Node))]
    public class EnumInputUnit :
        InputConnectorUnit<EnumInput>
    {
        #region Construction

        /// <summary>
        /// MEF needs this parameterless constructor to create the part; it forwards a null id.
        /// </summary>
        public EnumInputUnit()
            : this(null)
        {
        }

        /// <summary>
        /// A null description falls back to the localized enum input label; data goes to the base
        /// unchanged, null included.
        /// </summary>
        public EnumInputUnit(string id,
                             LocalString description = null,
                             LocalString descriptionExtended = null,
                             bool isActive = true,
                             EnumInput data = null)
            : base(id, description ?? BaseLocalization.Unit.Input.Enum(), descriptionExtended, isActive, data)
        {
        }

        #endregion
    }
}

/*
 * Exports, through MEF as a Node, an output connector unit for CharacteristicOutput data that adds
 * nothing but constructors to OutputConnectorUnit.
 */
using System.ComponentModel.Composition;
using Ralvevel.Frameworks.Relay.Models.Connectors;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic
{
    [Export(typeof (Node))]
    public class CharacteristicOutputUnit :
        OutputConnectorUnit<CharacteristicOutput>
    {
        #region Construction

        /// <summary>
        /// The parameterless constructor lets MEF create the part and forwards a null id to the
        /// full constructor.
        /// </summary>
        public CharacteristicOutputUnit()
            : this(null)
        {
        }

        /// <summary>
        /// A null description is replaced by the localized characteristic output label; data
        /// reaches the base as given, even when null.
        /// </summary>
        public CharacteristicOutputUnit(string id,
                                        LocalString description = null,
                                        LocalString descriptionExtended = null,
                                        bool isActive = true,
                                        CharacteristicOutput data = null)
            : base(id, description ?? BaseLocalization.Unit.Output.Characteristic(), descriptionExtended, isActive,
                data)
        {
        }

        #endregion
    }
}

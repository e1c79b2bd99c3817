/*
 * Exports, through MEF as a Node, an output connector unit for EnumOutput data, adding only
 * constructors to OutputConnectorUnit.
 */
using System.ComponentModel.Composition;
using Ralvevel.Frameworks.Relay.Models.Connectors;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic
{
    [Export(typeof (Node))]
    public class EnumOutputUnit :
        OutputConnectorUnit<EnumOutput>
    {
        #region Construction

        /// <summary>
        /// MEF creates the part through this parameterless constructor, which forwards a null id.
        /// </summary>
        public EnumOutputUnit()
            : this(null)
        {
        }

        /// <summary>
        /// A null description is replaced by the localized enum output label; data is handed to the
        /// base as given, even null.
        /// </summary>
        public EnumOutputUnit(string id,
                              LocalString description = null,
                              LocalString descriptionExtended = null,
                              bool isActive = true,
                              EnumOutput data = null)
            : base(id, description ?? BaseLocalization.Unit.Output.Enum(), descriptionExtended, isActive, data)
        {
        }

        #endregion
    }
}

/*
 * Exports, through MEF as a Node, an output connector unit for AnalogUOutput data, with only
 * constructors on top of OutputConnectorUnit.
 */
using System.ComponentModel.Composition;
using Ralvevel.Frameworks.Relay.Models.Connectors;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic
{
    [Export(typeof (Node))]
    public class AnalogUOutputUnit :
        OutputConnectorUnit<AnalogUOutput>
    {
        #region Construction

        /// <summary>
        /// MEF creates the part through this parameterless constructor, which forwards a null id.
        /// </summary>
        public AnalogUOutputUnit()
            : this(null)
        {
        }

        /// <summary>
        /// A null description is replaced by the label from BaseLocalization.Unit.Output.U(); data
        /// is handed to the base as given, even null.
        /// </summary>
        public AnalogUOutputUnit(string id,
                                 LocalString description = null,
                                 LocalString descriptionExtended = null,
                                 bool isActive = true,
                                 AnalogUOutput data = null)
            : base(id, description ?? BaseLocalization.Unit.Output.U(), descriptionExtended, isActive, data)
        {
        }

        #endregion
    }
}

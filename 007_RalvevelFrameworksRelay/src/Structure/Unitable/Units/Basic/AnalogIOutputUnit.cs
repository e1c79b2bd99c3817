/*
 * Exports, through MEF as a Node, an output connector unit for AnalogIOutput data, adding nothing
 * to OutputConnectorUnit but constructors.
 */
using System.ComponentModel.Composition;
using Ralvevel.Frameworks.Relay.Models.Connectors;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic
{
    [Export(typeof (Node))]
    public class AnalogIOutputUnit :
        OutputConnectorUnit<AnalogIOutput>
    {
        #region Construction

        /// <summary>
        /// The parameterless constructor lets MEF create the part; it forwards a null id.
        /// </summary>
        public AnalogIOutputUnit()
            : this(null)
        {
        }

        /// <summary>
        /// A null description is replaced by the label from BaseLocalization.Unit.Output.I(); data
        /// passes to the base as given, even when null.
        /// </summary>
        public AnalogIOutputUnit(string id,
                                 LocalString description = null,
                                 LocalString descriptionExtended = null,
                                 bool isActive = true,
                                 AnalogIOutput data = null)
            : base(id, description ?? BaseLocalization.Unit.Output.I(), descriptionExtended, isActive, data)
        {
        }

        #endregion
    }
}

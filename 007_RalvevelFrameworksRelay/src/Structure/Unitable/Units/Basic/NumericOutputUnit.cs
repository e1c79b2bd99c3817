/*
 * Exports, through MEF as a Node, an output connector unit for NumericOutput data, with only
 * constructors on top of OutputConnectorUnit.
 */
using System.ComponentModel.Composition;
using Ralvevel.Frameworks.Relay.Models.Connectors;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic
{
    [Export(typeof (Node))]
    public class NumericOutputUnit :
        OutputConnectorUnit<NumericOutput>
    {
        #region Construction

        /// <summary>
        /// MEF needs this parameterless constructor to create the part; it forwards a null id.
        /// </summary>
        public NumericOutputUnit()
            : this(null)
        {
        }

        /// <summary>
        /// A null description is replaced by the localized numeric output label; data passes to the
        /// base as given, even when null.
        /// </summary>
        public NumericOutputUnit(string id,
                                 LocalString description = null,
                                 LocalString descriptionExtended = null,
                                 bool isActive = true,
                                 NumericOutput data = null)
            : base(id, description ?? BaseLocalization.Unit.Output.Numeric(), descriptionExtended, isActive, data)
        {
        }

        #endregion
    }
}

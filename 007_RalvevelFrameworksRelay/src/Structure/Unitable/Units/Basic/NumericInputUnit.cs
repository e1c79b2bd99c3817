/*
 * Exports, through MEF as a Node, an input connector unit for NumericInput data that defines only
 * constructors over InputConnectorUnit.
 */
using System.ComponentModel.Composition;
using Ralvevel.Frameworks.Relay.Models.Connectors;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic
{
    [Export(typeof (Node))]
    public class NumericInputUnit :
        InputConnectorUnit<NumericInput>
    {
        #region Construction

        /// <summary>
        /// The parameterless constructor lets MEF create the part; it forwards a null id.
        /// </summary>
        public NumericInputUnit()
            : this(null)
        {
        }

        /// <summary>
        /// A null description falls back to the localized numeric input label; data reaches the
        /// base unchanged, null included.
        /// </summary>
        public NumericInputUnit(string id,
                                LocalString description = null,
                                LocalString descriptionExtended = null,
                                bool isActive = true,
                                NumericInput data = null)
            : base(id, description ?? BaseLocalization.Unit.Input.Numeric(), descriptionExtended, isActive, data)
        {
        }

        #endregion
    }
}

/*
 * Declares a composable unit, exported as a Node, whose value is a plain string; the parameterless
 * constructor makes it active, with no id or data, and uses the localized String unit name as its
 * description.
 */
using Ralvevel.Frameworks.Relay.Structure.Nodable;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic
{
    [System.ComponentModel.Composition.Export(typeof(Node))]
    public class StringUnit : Unit<string>
    {
        #region constructor
        public StringUnit()
            : this(null, null, null, true, null)
        {
        }
        public StringUnit(string id, LocalString description = null, LocalString descriptionExtended = null, bool isActive = true, string data = null)
            : base(id, description ?? BaseLocalization.Unit.String(), descriptionExtended, isActive, data)
        {
        }
        #endregion
    }
}

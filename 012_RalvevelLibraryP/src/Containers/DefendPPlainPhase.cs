/*
 * Sets up a plain-mode variant of the P defense container whose analog type is pinned to "Phase".
 * The constructor turns on plain mode. FillTemplate sets the editable flags of AnalogType and
 * Fault to null and stores the "Phase" item in AnalogType.
 */
using Ralvevel.Frameworks.Relay.Models.Enums;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units;
using System.ComponentModel.Composition;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using Ralvevel.Frameworks.Relay.Models.Schemes;
using Ralvevel.Library.P.Tests;
using Ralvevel.Frameworks.Relay.Collections.ObjectModel;

namespace Ralvevel.Library.P.Containers
{
    public class DefendPPlainPhase : DefendPPlainBase
    {
        public DefendPPlainPhase() : this(null) { }

        public DefendPPlainPhase(string id, LocalString description = null, LocalString descriptionExtended = null) : base(id, description, descriptionExtended)
        {
            base.Mode.IsPlainMode = true;
        }

        protected override void FillTemplate()
        {
            // The base template runs first, so the units already exist before they are adjusted
            // here.
            base.FillTemplate();
            AnalogType.IsEditable.SetData(null);
            AnalogType.SetData(new EnumItem("Phase", null));
            Fault.IsEditable.SetData(null);
        }
    }
}

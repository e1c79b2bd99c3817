/*
 * Exported settings container for outputs that admits IOutputConnectorUnit nodes. By default it
 * has switching on, content editing off, and is not always switchable; a null description becomes
 * the localized outputs text.
 */
using System;
using Ralvevel.Frameworks.Relay.Globalization;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract;
using System.ComponentModel.Composition;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic
{
    [Export(typeof(Node))]
    public class OutputsContainer : SettingsContainer
    {
        public OutputsContainer()
            : this("Outputs") { }
        public OutputsContainer(string id, LocalString description = null, LocalString descriptionExtended = null
            , bool canSwitchContent = true, bool? isEditableContent = false, bool isAlwaysSwitchable = false)
            : base(id, description ?? BaseLocalization.Containers.Outputs(), descriptionExtended, canSwitchContent, isEditableContent, new Type[] { typeof(IOutputConnectorUnit) }, isAlwaysSwitchable)
        { }
    }
}

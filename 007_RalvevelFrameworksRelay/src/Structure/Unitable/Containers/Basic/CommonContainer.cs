/*
 * A universal container registered for export as Node, with content switching on and content
 * editing off by default; a null description becomes the literal "System Container".
 */
using Ralvevel.Frameworks.Relay.Globalization;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using System.ComponentModel.Composition;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic
{
    [Export(typeof(Node))]
    public class CommonContainer : UniversalContainer
    {
        public CommonContainer()
            : this("CommonContainer") { }
        public CommonContainer(string id, LocalString description = null, LocalString descriptionExtended = null, bool canSwitchContent = true, bool? isEditableContent = false)
            : base(id, description ?? new LocalString("System Container"), descriptionExtended, canSwitchContent, isEditableContent)
        { }
    }
}

/*
 * Exported collection of element containers. Both the constructor's node types and
 * GetNodesBaseType name ElementContainer, and a null description becomes the localized
 * element-collection text.
 */
using System;
using System.ComponentModel.Composition;
using Ralvevel.Frameworks.Relay.Globalization;
using Ralvevel.Frameworks.Relay.Models.Connectors;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Elements;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using Ralvevel.Frameworks.Relay.Xml;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic
{
    [Export(typeof(Node))]
    public class ElementCollectionContainer : UniversalContainer
    {
        public ElementCollectionContainer()
            : this("Elements")
        { }

        public ElementCollectionContainer(string id, LocalString description = null, LocalString descriptionExtended = null, bool canSwitchContent = true, bool? isEditableContent = true)
            : base(id, description ?? BaseLocalization.Containers.ElementCollection(), descriptionExtended, canSwitchContent, isEditableContent, false, new Type[] { typeof(ElementContainer) })
        {
            // Turns off the compact description part, as the other collection containers here also
            // do.
            _IsDescriptionCompactPart = false;
        }

        protected override Type GetNodesBaseType()
        {
            return typeof(ElementContainer);
        }

        public bool IsFixedSchema
        {
            // Always true and read-only, unlike the settable IsFixedSchema on DefendContainer and
            // TerminalContainer.
            get { return true; }
        }
    }
}

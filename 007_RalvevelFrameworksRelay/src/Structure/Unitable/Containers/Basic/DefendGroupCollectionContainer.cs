/*
 * Holds protection groups and reports DefendGroupContainer as the base type of its nodes. Like the
 * defend collection, it is hidden from protocol markup and does not use the compact description
 * part.
 */
using System;
using System.ComponentModel.Composition;
using Ralvevel.Frameworks.Relay.Globalization;
using Ralvevel.Frameworks.Relay.Structure.Nodable;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic
{
    public class DefendGroupCollectionContainer : UniversalContainer
    {
        public DefendGroupCollectionContainer(string id = "Groups", LocalString description = null, LocalString descriptionExtended = null, bool canSwitchContent = true, bool? isEditableContent = true)
            : base(id, description ?? BaseLocalization.Containers.DefendGroupCollection(), descriptionExtended, canSwitchContent, isEditableContent, false)
        {
            Markup.ProtocolHidden = true;
            _IsDescriptionCompactPart = false;
        }

        protected override Type GetNodesBaseType()
        {
            return typeof(DefendGroupContainer);
        }
    }
}

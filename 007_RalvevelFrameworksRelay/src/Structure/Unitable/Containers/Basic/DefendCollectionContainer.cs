/*
 * Holds a collection of protections, reporting IDefendContainer as its nodes' base type and
 * accepting extra node types through nodesType.
 */
using System;
using System.ComponentModel.Composition;
using Ralvevel.Frameworks.Relay.Globalization;
using Ralvevel.Frameworks.Relay.Models.Connectors;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Abstract;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using Ralvevel.Frameworks.Relay.Xml;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic
{
    public class DefendCollectionContainer : UniversalContainer
    {
        public DefendCollectionContainer(string id = "Defends", LocalString description = null, LocalString descriptionExtended = null, bool canSwitchContent = true, bool? isEditableContent = true, Type[] nodesType = null)
            : base(id, description ?? BaseLocalization.Containers.DefendCollection(), descriptionExtended, canSwitchContent, isEditableContent, false, nodesType, null)
        {
            // Kept out of the protocol markup and, with the compact description part turned off,
            // shown with its full description; a null description becomes the localized
            // defend-collection text.
            Markup.ProtocolHidden = true;
            _IsDescriptionCompactPart = false;
        }

        protected override Type GetNodesBaseType()
        {
            return typeof(IDefendContainer);
        }
    }
}

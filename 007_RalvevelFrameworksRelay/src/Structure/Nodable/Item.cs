/*
 * Built-in property nodes: ItemProperty<T> carries a data value, and NodeProperty is a container
 * whose content is its own Properties collection. Both lock their value, identifier and descriptor
 * as read-only and replace a null description with a shared empty LocalString. Their XML
 * round-trip uses Node's root helpers with false as the last argument, then adds the item's value
 * data or the node's property elements. In System mode GetXml removes the root's Type attribute.
 */
using System;
using System.Collections.Generic;

using System.Xml.Linq;

using Ralvevel.Frameworks.Relay;
using Ralvevel.Frameworks.Relay.Xml;

namespace Ralvevel.Frameworks.Relay.Structure.Nodable
{
    public class ItemProperty<T> : Item<T>
    {
        public ItemProperty(NodeIdentifer nodeIdentifer, LocalString description = null, LocalString descriptionExtended = null, T data = default(T), bool isSystem = true, bool isSerializable = true, bool isAdvanced = false)
            : base(nodeIdentifer, description ?? EmptyDescriptionExtended, descriptionExtended ?? EmptyDescriptionExtended, data)
        {
            _IsSerializable = isSerializable;

            _IsReadOnly = true;
            _IsReadOnlyIdentifer = true;
            _IsReadOnlyDescriptor = true;

            _IsSystem = isSystem;

            _IsAdvancedProperty = isAdvanced;
        }

        private bool _IsSerializable;
        public override bool IsSerializable { get { return _IsSerializable; } }

        private bool _IsAdvancedProperty;
        public override bool IsAdvanced { get { return _IsAdvancedProperty; } }

        /// <summary>
        /// Because the field is static inside a generic class, each closed ItemProperty&lt;T&gt;
        /// type has its own instance, used for both description arguments whenever either is null.
        /// </summary>
        private static readonly LocalString EmptyDescriptionExtended = new LocalString();

        /// <summary>
        /// Sealed and empty, so no subclass can attach sub-properties through this hook.
        /// </summary>
        protected sealed override void InitProperties()
        {
        }

        public override void SetXml(XElement element, XSerializableMode mode)
        {
            // A non-serializable property ignores the element entirely and keeps its current data,
            // mirroring GetXml returning null.
            if (_IsSerializable)
            {
                Node.SetRootXml(this, element, mode, false);
                SetXmlValueData(element, mode);
            }
        }
        public override XElement GetXml(XSerializableMode mode)
        {
            if (!_IsSerializable)
                return null;

            XElement element = Node.GetRootXml(this, mode, false);
            // Requires the element from GetRootXml to carry a Type attribute, since calling Remove
            // on a missing attribute would throw.
            if (mode == XSerializableMode.System)
                element.Attribute("Type").Remove();
            element.Add(GetXmlValueData(mode));
            return element;
        }
    }

    public class NodeProperty : Node
    {
        public NodeProperty(NodeIdentifer nodeIdentifer, LocalString description = null, LocalString descriptionExtended = null, bool isSystem = true)
            : base(nodeIdentifer, description ?? EmptyDescriptionExtended, descriptionExtended ?? EmptyDescriptionExtended, null, 8)
        {
            _IsReadOnly = true;
            _IsReadOnlyIdentifer = true;
            _IsReadOnlyDescriptor = true;

            _IsSystem = isSystem;
        }

        private static readonly LocalString EmptyDescriptionExtended = new LocalString();

        public override void SetXml(XElement element, XSerializableMode mode)
        {
            Node.SetRootXml(this, element, mode, false);
            Node.SetCollectionXml(Properties, element, mode, null);
        }
        public override XElement GetXml(XSerializableMode mode)
        {
            XElement element = Node.GetRootXml(this, mode, false);
            if (mode == XSerializableMode.System)
                element.Attribute("Type").Remove();
            // An empty property collection adds no children, so a node without properties
            // serializes as just its root element.
            XElement[] propertyElements = Node.GetCollectionXml(Properties, mode);
            if (propertyElements.Length > 0)
                element.Add(propertyElements);
            return element;
        }
    }
}

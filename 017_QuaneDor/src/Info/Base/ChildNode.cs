/*
 * Base class for nodes that carry a parent reference and a lazily created GUID and that serialize
 * themselves to XML. WriteXml writes the GUID and a namespace alias as attributes; ReadXml
 * restores the GUID and walks the element, passing each child element to the overridable
 * ParseXmlElement. The static XDeserialize picks a concrete class from the element name plus the
 * Namespace attribute, creates it and lets it read itself, while WriteXmlChild and ReadXmlChild
 * map a list of nodes to a wrapper element and rebuild an existing list in place by GUID.
 * GetNameSpace and SetNameSpace translate between four fixed aliases and .NET namespaces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Xml;
using System.IO;
using System.Xml.Linq;
using System.Reflection;
using RetBase.NotifyPropertyChanged;

namespace QuaneDor.Info.Base
{
    /// <summary>
    /// GUID имя
    /// </summary>
    public abstract class ChildNode : IChildNode, IGuid, ISerializable, IXmlSerializable, IDisposable
    {
        /// <summary>
        /// Backing store for both the explicit read-only IChildNode.Parent and the internal
        /// read/write Parent; nothing in this class assigns it.
        /// </summary>
        protected object m_pParent = null;
        object IChildNode.Parent
        {
            get { return m_pParent; }
        }

        /// <summary>
        /// Родитель
        /// </summary>
        internal object Parent
        {
            get
            {
                return m_pParent;
            }
            set
            {
                m_pParent = value;
            }
        }

        private Guid m_pGuid = Guid.Empty;
        /// <summary>
        /// Идентификатор
        /// </summary>
        public Guid GUID
        {
            get
            {
                // The first read of an empty GUID creates a new one and keeps it, so later reads,
                // GetObjectData and WriteXml all see the same non-empty value.
                if (m_pGuid == Guid.Empty)
                    m_pGuid = Guid.NewGuid();
                return m_pGuid;
            }
            private set
            {
                m_pGuid = value;
            }
        }

        #region Serializable
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Reading GUID here generates one if none exists yet; only the GUID is stored.
            info.AddValue("GUID", GUID, typeof(Guid));
        }

        public virtual void WriteXml(XmlWriter writer)
        {
            // Only attributes are written, so this must run while the element's start tag is open
            // and before any child content.
            writer.WriteAttributeString("GUID", GUID.ToString());
            // A type in QuaneDor.Info.Base is written as its alias; a type in any namespace
            // outside the four mapped ones is written with its .NET namespace unchanged.
            writer.WriteAttributeString("Namespace", SetNameSpace(GetType()));
        }

        public virtual void ReadXml(XmlReader reader)
        {
            reader.MoveToContent();
            string name = reader.LocalName;
            // On a missing or malformed GUID attribute TryParse sets the field to Guid.Empty, so
            // the next GUID read generates a fresh identifier.
            Guid.TryParse(reader.GetAttribute("GUID"), out m_pGuid);

            // Captured before the loop moves the reader; for a self-closing node the loop body
            // runs once and no end tag is consumed afterwards.
            bool isEmpty = reader.IsEmptyElement;
            
            do
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                }
                else
                {
                    // On the first pass the reader sits on this node's own start tag, so an
                    // override's default branch must reach the base Read to step into the
                    // children.
                    ParseXmlElement(reader);
                }
                // Stops at the end tag carrying this node's own local name.
                if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName.Equals(name))
                {
                    break;
                }
            }
            while (!isEmpty && reader.NodeType != System.Xml.XmlNodeType.None);

            // Consumes that end tag so the caller's reader is left on the following sibling.
            if (!isEmpty && reader.NodeType == XmlNodeType.EndElement)
                reader.Read();
        }

        protected virtual void ParseXmlElement(System.Xml.XmlReader reader)
        {
            // Skips one node: for an element not claimed by an override only its start tag,
            // leaving its children to the ReadXml loop.
            reader.Read();
        }

        /// <summary>
        /// Схема XML
        /// </summary>
        public virtual System.Xml.Schema.XmlSchema GetSchema()
        {
            // Returning null is what IXmlSerializable allows when no schema is supplied.
            return null;
        }

        /// <summary>
        /// Writes a wrapper element named ChildnodeName and inside it one element per child named
        /// by the child's runtime class short name, filled by the child's WriteXml; a null list
        /// gives an empty wrapper, a child that is not IXmlSerializable an empty element.
        /// </summary>
        public static void WriteXmlChild<TChild>(XmlWriter writer ,IList<TChild> list, string ChildnodeName)
        {
            writer.WriteStartElement(ChildnodeName);
            if (list != null)
            {
                Type type;
                foreach (object child in list)
                {
                    type = child.GetType();
                    writer.WriteStartElement(type.Name.ToString());
                    if (child is IXmlSerializable)
                        (child as IXmlSerializable).WriteXml(writer);
                    writer.WriteEndElement();

                }
            }
            writer.WriteEndElement();
        }


        public static void ReadXmlChild<TChild>(object sender, XmlReader reader, ref IList<TChild> list)
        {
            // Lets the caller pass a null list variable, which is then replaced with a new List.
            if (list == null)
                list = new List<TChild>();
            ReadXmlChild<TChild>(sender, reader, list);
        }


        /// <summary>
        /// Rebuilds list in place from a wrapper element so that existing items with a matching
        /// GUID are kept as the same instances, reordered to XML order, refilled from XML, and
        /// unmatched items are removed.
        /// </summary>
        public static void ReadXmlChild<TChild>(object sender, XmlReader reader, IList<TChild> list)
        {
            // A self-closing wrapper means no children: the list is emptied through RemoveRange
            // when it offers that, otherwise through Clear.
            if (reader.IsEmptyElement)
            {
                if (list != null && list.Count > 0)
                {
                    if (list is IAddRemoveRange)
                        ((IAddRemoveRange)list).RemoveRange(list);
                    else
                        list.Clear();
                }
                reader.Read();
                return;
            }
            
            reader.ReadStartElement();
            // count is the list position the next XML child must occupy; entries before it are
            // already in XML order.
            int count = 0;
            while (reader.MoveToContent() == XmlNodeType.Element)
            {
                string strGuid = reader["GUID"];
                Guid chanel_guid = Guid.Empty;
                if (!String.IsNullOrEmpty(strGuid) && Guid.TryParse(strGuid, out chanel_guid))
                #region Если GUID найден
                {
                    // GUID matching is tried only while the list is longer than count; the search
                    // runs over the whole list.
                    if (list.Count > count)
                    {
                        try
                        {
                            IEnumerable<TChild> query = from p in list
                                                        where (p is IChildNode) && ((IChildNode)p).GUID == chanel_guid
                                                        select p;
                            if (query.Count() > 0)
                            {
                                TChild pItem = query.First();
                                if (pItem is IXmlSerializable)
                                {
                                    ((IXmlSerializable)pItem).ReadXml(reader);
                                }
                                if(list.IndexOf(pItem) != count)
                                {
                                    // Example: list [A,B,C] and XML children C then A: C is found
                                    // at 2 and moved to 0 giving [C,A,B]; A is then already at 1;
                                    // the loop after the children removes B, leaving [C,A].
                                    MoveAtList(list.IndexOf(pItem), count, list);
                                }
                                count++;
                                continue;
                            }
                        }
                        catch (Exception ex)
                        {
                            // An exception from the lookup or the item's ReadXml is logged, and
                            // control falls through to building a new item from the reader's
                            // current position.
                            RetBase.Log.Logging.LogWriteException<ChildNode>(ex);
                        }
                    }
                }
                #endregion

                // No existing item matched, so a new one is created and read from the element.
                TChild item = (TChild)XDeserialize(reader, sender);
                if (item != null)
                {
                    // IsEnabled as read from XML is saved before the item enters or moves in the
                    // list and written back afterwards if it changed meanwhile.
                    Nullable<bool> isEnabled = null;
                    if (item is IChildNodeName)
                        isEnabled = ((IChildNodeName)item).IsEnabled;

                    // Contains uses the item's equality; if an equal item is already present it is
                    // moved to count instead of inserted twice.
                    if(list.Contains(item) == false)
                        list.Insert(count, item);
                    else
                    {
                        int oldIndex = list.IndexOf(item);
                        if (oldIndex != count)
                        {
                            MoveAtList(oldIndex, count, list);
                        }
                    }

                    if (item is IChildNodeName)
                    {
                        if (((IChildNodeName)item).IsEnabled != isEnabled)
                            ((IChildNodeName)item).IsEnabled = isEnabled;
                    }

                    count++;
                }
            }

            // Items beyond the last XML child were not matched and are dropped from the tail.
            while(list.Count > count)
                list.RemoveAt(count);

            // Consumes the wrapper's end tag, leaving the reader after the wrapper.
            reader.ReadEndElement();
        }

        private static void MoveAtList<TChild>(int oldIndex, int newIndex, IList<TChild> list)
        {
            // Remove then insert; for oldIndex 2 and newIndex 0, [A,B,C] becomes [C,A,B].
            TChild item = list[oldIndex];
            list.RemoveAt(oldIndex);
            list.Insert(newIndex, item);
        }

        /// <summary>
        /// Создание объекта из XML
        /// </summary>
        public static IChildNode XDeserialize(XElement xml, object sender, object[] activationCustomData = null)
        {
            // The element is written to a UTF-8 stream and read back with whitespace ignored, so
            // the indentation adds no nodes, and the reader is placed on the root before
            // delegating.
            MemoryStream ms = new MemoryStream();
            XmlWriterSettings xmlWriter = new XmlWriterSettings();
            xmlWriter.OmitXmlDeclaration = true;
            xmlWriter.Indent = true;
            xmlWriter.Encoding = System.Text.Encoding.UTF8;

            using (XmlWriter w = XmlWriter.Create(ms, xmlWriter))
                xml.WriteTo(w);

            ms.Position = 0;
            XmlReaderSettings xmlReaderSettings = new XmlReaderSettings();
            xmlReaderSettings.IgnoreWhitespace = true;
            using (XmlReader r = XmlReader.Create(ms, xmlReaderSettings))
            {
                r.MoveToContent();
                return XDeserialize(r,sender, activationCustomData);
            }
        }

        public static IChildNode XDeserialize(System.Xml.XmlReader reader, object sender,object[] activationCustomData = null)
        {
            // A Namespace alias is mapped to a .NET namespace first; without the attribute the
            // type is looked up by short name alone.
            string atrNamespace = GetNameSpace(reader.GetAttribute("Namespace"));
            Type type = null;
            if (String.IsNullOrEmpty(atrNamespace) == false)
            {
                // Type.GetType with a name that is not assembly-qualified searches only the
                // calling assembly and the core library, so classes elsewhere need the Namespace
                // attribute left out to be found by the scan below.
                type = Type.GetType(atrNamespace + "." + reader.LocalName);
                if (type == null)
                    throw new Exception(string.Format("Не найден класс: {0} в пространстве имен {1}.",
                    reader.LocalName, atrNamespace));
            }
            if (type == null)
            {
                // Every loaded assembly is scanned; no match or more than one class with this name
                // throws.
                Type[] types = getTypeByName(reader.LocalName);
                if (types == null || types.Count() == 0)
                    throw new Exception(string.Format("Не найден класс: {0} в пространстве имен. {1}",
                        reader.LocalName, reader.ToString()));
                if (types != null && types.Count() > 1)
                    throw new Exception(string.Format("Не удается получить однозначный класс: {0}",
                            reader.LocalName));

                type = types[0];
            }
            if (type == null)
                return null;

            if (!typeof(IChildNode).IsAssignableFrom(type))
                throw new Exception(string.Format("Класс {0} не реализует {1}.",
                    type.FullName, typeof(IChildNode).Name));

            // With default binding flags, inherited static methods, including this class's
            // XDeserialize, are not found; only a public XDeserialize the resolved type exposes
            // itself is called, as static, with reader, type and sender.
            MethodInfo methodInfo = type.GetMethod("XDeserialize");
            IChildNode node = null;
            if (methodInfo != null)
            {
                node = (IChildNode)methodInfo.Invoke(null, new object[] { reader, type, sender });
            }
            if (node == null)
            {
                // Fallback when no factory exists or it returned null; null activationCustomData
                // selects the parameterless constructor.
                node = (IChildNode)Activator.CreateInstance(type,activationCustomData);
            }

            if (node != null)
                node.ReadXml(reader);
            return node;
        }

        public XElement XSerialize()
        {
            XElement xml;
            using (MemoryStream ms = new MemoryStream())
            {
                // XmlSerializer writes a root element named after the runtime type and calls
                // WriteXml for its content; the result is loaded back as an XElement.
                XmlSerializer sz = new XmlSerializer(this.GetType());
                sz.Serialize(ms, this);
                ms.Position = 0;
                using (XmlReader reader = XmlReader.Create(ms))
                    xml = XElement.Load(reader);
            }
            
            return xml;
        }

        public void FromXElement(XElement xml)
        {
            // Same stream round trip as XDeserialize but without indentation, and the element is
            // read into this existing instance without checking that its name matches this type.
            MemoryStream ms = new MemoryStream();
            XmlWriterSettings xmlWriter = new XmlWriterSettings();
            xmlWriter.OmitXmlDeclaration = true;
            xmlWriter.Indent = false;
            xmlWriter.Encoding = System.Text.Encoding.UTF8;

            using (XmlWriter w = XmlWriter.Create(ms, xmlWriter))
                xml.WriteTo(w);

            ms.Position = 0;
            XmlReaderSettings xmlReaderSettings = new XmlReaderSettings();
            xmlReaderSettings.IgnoreWhitespace = true;
            using (XmlReader r = XmlReader.Create(ms, xmlReaderSettings))
            {
                r.MoveToContent();
                ReadXml(r);
            }
        }

        public XElement ToXElement()
        {
            return XSerialize();
        }

        public void FromXElementWithValue(XElement xml)
        {
            // ValueAttribute.LoadValue is static, so it reads as true for this call and for
            // anything else reading it while the call runs; the previous value is put back
            // afterwards.
            bool isValueEnable = ValueAttribute.LoadValue;
            ValueAttribute.LoadValue = true;
            FromXElement(xml);
            ValueAttribute.LoadValue = isValueEnable;
        }
        #endregion

        private bool m_bDisposed = false;
        public void Dispose()
        {

            // Dispose(bool) runs only once as long as overrides call the base, which sets the
            // flag; an override that skips the base call runs again on a second Dispose.
            if (!m_bDisposed)
                Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            m_bDisposed = true;
        }

        public static string GetNameSpace(string namesp)
        {
            // Maps each of four fixed aliases to its .NET namespace; any other value, null
            // included, is returned unchanged.
            switch (namesp)
            {
                case "ralvevel.com.ru/quanedor":
                    return "QuaneDor.Info";
                case "ralvevel.com.ru/quanedor/base":
                    return "QuaneDor.Info.Base";
                case "ralvevel.com.ru/quanedor/vm":
                    return "QuaneDor.Info.ViewModel";
                case "ralvevel.com.ru/quanedor/find":
                    return "QuaneDor.Info.Find";
                default:
                    return namesp;
            }
        }

        public static string SetNameSpace(Type type)
        {
            // Inverse of GetNameSpace for the same four namespaces; other namespaces pass through
            // as they are.
            switch (type.Namespace)
            {
                case "QuaneDor.Info":
                    return "ralvevel.com.ru/quanedor";
                case "QuaneDor.Info.Base":
                    return "ralvevel.com.ru/quanedor/base";
                case "QuaneDor.Info.ViewModel":
                    return "ralvevel.com.ru/quanedor/vm";
                case "QuaneDor.Info.Find":
                    return "ralvevel.com.ru/quanedor/find";
                default:
                    return type.Namespace;
            }
        }

        /// <summary>
        /// Поиск класса по названию
        /// </summary>
        public static Type[] getTypeByName(string className)
        {
            List<Type> returnVal = new List<Type>();

            foreach (Assembly currentAssembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] asseblyTypes = currentAssembly.GetTypes();
                for (int i = 0; i < asseblyTypes.Length; i++)
                {
                    // Matches the short class name exactly and case-sensitively, so same-named
                    // classes from different namespaces are all returned.
                    if (asseblyTypes[i].Name == className)
                        returnVal.Add(asseblyTypes[i]);
                }
            }

            return returnVal.ToArray();
        }
    }
}

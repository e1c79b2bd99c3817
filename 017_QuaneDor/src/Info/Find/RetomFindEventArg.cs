/*
 * Holds the result of finding one device over the network or USB: its addresses, hardware-address
 * strings, identifier, serial number, firmware, type, status and connection kind. The network
 * constructor works out the serial number from the identifier and picks the type from the reported
 * type string combined with serial-number thresholds. The USB constructor takes type and serial
 * number directly. Values leave the object through GetObjectData or WriteXml, and come back
 * through ReadXml, which reads attributes first and then child elements. Static helpers read and
 * write lists of tree nodes, find a node's class from its Namespace attribute or element name, and
 * move XElement data through a MemoryStream into an XmlReader.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Net;
using QuaneDor.Info.Base;
using System.Collections.Generic;
using System.Xml.Linq;
using RetBase;
using System.Linq;
using RetBase.NotifyPropertyChanged;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace QuaneDor.Info.Find
{
    /// <summary>
    /// Аргументы события обнаружения 
    /// </summary>
    public class RetomFindEventArg : EventArgs, ISerializable, IXmlSerializable
    {
        /// <summary>
        /// Инициализирует новый пустой экземпляр класса <see cref="RetomFindEventArg" />; его
        /// требует XmlSerializer, а значения заполняет ReadXml.
        /// </summary>
        public RetomFindEventArg()
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="RetomFindEventArg" />.
        /// </summary>
        /// <param name="retom_ip">IP-адрес Ретома</param>
        /// <param name="retom_gateway">шлюз IP-адреса Ретома</param>
        /// <param name="retom_mask">маска IP-адреса Ретома</param>
        /// <param name="client_ip">IP-адрес клиента</param>
        /// <param name="client_mask">маска IP-адреса клиента</param>
        /// <param name="client_gateway">шлюз IP-адреса клиента</param>
        /// <param name="retom_hw">аппаратный адрес из ответа Ретома</param>
        /// <param name="client_hw">аппаратный адрес из ответа клиента</param>
        /// <param name="associated_hw">аппаратный адрес Ретома, полученный из таблицы ARP клиента для IP-адреса Ретома</param>
        /// <param name="retom_id">идентификатор Ретома (совпадает с аппаратным адресом)</param>
        /// <param name="retom_fw">версия программного обеспечения Ретома</param>
        /// <param name="retom_type">тип Ретома</param>
        /// <param name="status">состояние</param>
        public RetomFindEventArg(
                                    IPAddress retom_ip
                                    , IPAddress retom_gateway
                                    , IPAddress retom_mask
                                    , IPAddress client_ip
                                    , IPAddress client_mask
                                    , IPAddress client_gateway
                                    , string retom_hw
                                    , string client_hw
                                    , string associated_hw
                                    , string retom_id
                                    , string retom_fw
                                    , string retom_type
                                    , string status)
        {
            // The network constructor always marks the connection as NET, whatever the other
            // arguments hold.
            this.ConnectType = ConnectTypeEnum.NET;
            this.RetomIP = retom_ip;
            this.RetomGateWay = retom_gateway;
            this.RetomNetMask = retom_mask;
            this.ClientIP = client_ip;
            this.ClientNetMask = client_mask;
            this.ClientGateWay = client_gateway;
            this.RetomHW = retom_hw;
            this.ClientInterfaceHW = client_hw;
            this.AssociatedHW = associated_hw;
            this.RetomID = retom_id;
            // A non-numeric identifier such as a colon-separated hardware address fails TryParse
            // and leaves sn at 0. That 0 then selects the lowest-threshold branch of the type
            // switch below.
            int sn = 0;
            int.TryParse(retom_id, out sn);
            this.RetomSN = sn;
            this.RetomFW = retom_fw;
            // The type comes from the reported name together with the serial number. For
            // "Retom-51", sn 2999 gives Retom51, 3500 gives Retom52 and 4000 gives Retom54. A name
            // matching no case leaves RetomType at the enum's default value.
            switch (retom_type)
            {
                case "Retom-51": RetomType = (sn < 3000) ? RetomTypeEnum.Retom51 : (sn < 4000) ? RetomTypeEnum.Retom52 : RetomTypeEnum.Retom54; break;
                case "Retom-52":
                // "Retom-52" falls through to this case, so it is classified exactly like
                // "Retom-51M": below 4000 it is Retom52, otherwise Retom54.
                case "Retom-51M": RetomType = (sn < 4000) ? RetomTypeEnum.Retom52 : RetomTypeEnum.Retom54; break;
                case "Retom-54": RetomType = RetomTypeEnum.Retom54; break;
                // The threshold here is 2000: sn 1999 gives Retom61 and sn 2000 gives Retom62.
                case "Retom-61": RetomType = (sn < 2000) ? RetomTypeEnum.Retom61 : RetomTypeEnum.Retom62; break;
                case "Retom-62":
                case "Retom-61M": RetomType = RetomTypeEnum.Retom62; break;
                case "Retom-71": RetomType = RetomTypeEnum.Retom71; break;
            }
            this.Status = status;
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="RetomFindEventArg" />.
        /// </summary>
        /// <param name="connectType">тип соединения</param>
        /// <param name="retomType">тип Ретома</param>
        /// <param name="retomSN">серийный номер</param>
        /// <param name="retom_fw">версия программного обеспечения</param>
        /// <param name="status">состояние</param>
        /// <param name="usb">строка идентидификации USB-соединения</param>
        public RetomFindEventArg(
                                ConnectTypeEnum connectType
                                , RetomTypeEnum retomType
                                , int retomSN
                                , string retom_fw
                                , string status
                                , string usb)
        {
            // In the USB path RetomID and all six IP properties stay null, and the three
            // hardware-address strings are set to a fixed zero-filled text instead. WriteXml
            // therefore writes that text for them and empty values for the addresses.
            this.ConnectType = connectType;
            this.RetomType = retomType;
            this.RetomSN = retomSN;
            this.RetomFW = retom_fw;
            this.Status = status;
            this.Retom_USB_Identity = usb;
            this.AssociatedHW = "00:00:00:00:00:00";
            this.ClientInterfaceHW = "00:00:00:00:00:00";
            this.RetomHW = "00:00:00:00:00:00";
        }

        /// <summary>
        /// Every setter is private, so only the constructors, ReadXml, ParseXmlElement and
        /// ParseXmlAttribute change these values after creation.
        /// </summary>
        public IPAddress RetomIP { get; private set; }
        public IPAddress RetomGateWay { get; private set; }
        public IPAddress RetomNetMask { get; private set; }
        public IPAddress ClientIP { get; private set; }
        public IPAddress ClientNetMask { get; private set; }
        public IPAddress ClientGateWay { get; private set; }
        public string RetomHW { get; private set; }
        public string ClientInterfaceHW { get; private set; }
        public string AssociatedHW { get; private set; }
        public string Status { get; private set; }
        public string RetomID { get; private set; }
        public string RetomFW { get; private set; }
        public int RetomSN { get; private set; }
        public string Retom_USB_Identity { get; private set; }
        public RetomTypeEnum RetomType { get; private set; }
        public ConnectTypeEnum ConnectType { get; private set; }

        #region ISerializable

        /// <summary>
        /// Stores each of the sixteen properties under its own property name, with enums recorded
        /// under their enum types. Anything rebuilding the object from SerializationInfo has to use
        /// these same keys.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("RetomIP", this.RetomIP, typeof(IPAddress));
            info.AddValue("RetomGateWay", this.RetomGateWay, typeof(IPAddress));
            info.AddValue("RetomNetMask", this.RetomNetMask, typeof(IPAddress));
            info.AddValue("ClientIP", this.ClientIP, typeof(IPAddress));
            info.AddValue("ClientNetMask", this.ClientNetMask, typeof(IPAddress));
            info.AddValue("ClientGateWay", this.ClientGateWay, typeof(IPAddress));
            info.AddValue("RetomHW", this.RetomHW, typeof(string));
            info.AddValue("ClientInterfaceHW", this.ClientInterfaceHW, typeof(string));
            info.AddValue("AssociatedHW", this.AssociatedHW, typeof(string));
            info.AddValue("Status", this.Status, typeof(string));
            info.AddValue("RetomID", this.RetomID, typeof(string));
            info.AddValue("RetomFW", this.RetomFW, typeof(string));
            info.AddValue("RetomSN", this.RetomSN, typeof(int));
            info.AddValue("Retom_USB_Identity", this.Retom_USB_Identity, typeof(string));
            info.AddValue("RetomType", this.RetomType, typeof(RetomTypeEnum));
            info.AddValue("ConnectType", this.ConnectType, typeof(ConnectTypeEnum));
        }

        #endregion

        #region IXmlSerializable Members

        /// <summary>
        /// Every value is written as an attribute of the current element. Null IP properties and a
        /// null Retom_USB_Identity are written as empty values. An object built by
        /// the USB constructor has null IP properties, and one built by the network constructor has
        /// a null Retom_USB_Identity.
        /// </summary>
        public virtual void WriteXml(XmlWriter writer)
        {
            //атрибуты
            writer.WriteAttributeString("RetomIP", Convert.ToString(this.RetomIP));
            writer.WriteAttributeString("RetomNetMask", Convert.ToString(this.RetomNetMask));
            writer.WriteAttributeString("RetomGateWay", Convert.ToString(this.RetomGateWay));
            writer.WriteAttributeString("ClientIP", Convert.ToString(this.ClientIP));
            writer.WriteAttributeString("ClientNetMask", Convert.ToString(this.ClientNetMask));
            writer.WriteAttributeString("ClientGateWay", Convert.ToString(this.ClientGateWay));
            writer.WriteAttributeString("RetomHW", this.RetomHW);
            writer.WriteAttributeString("ClientInterfaceHW", this.ClientInterfaceHW);
            writer.WriteAttributeString("AssociatedHW", this.AssociatedHW);
            writer.WriteAttributeString("Status", this.Status);
            writer.WriteAttributeString("RetomID", this.RetomID);
            writer.WriteAttributeString("RetomFW", this.RetomFW);
            // XmlConvert writes the integer culture-invariantly, matching the XmlConvert.ToInt32
            // calls used on reading.
            writer.WriteAttributeString("RetomSN", XmlConvert.ToString(this.RetomSN));
            writer.WriteAttributeString("Retom_USB_Identity", this.Retom_USB_Identity);
            // Writes the enum member's name, which Enum.Parse in ParseXmlAttribute turns back into
            // the same value.
            writer.WriteAttributeString("RetomType", this.RetomType.ToString());
            writer.WriteAttributeString("ConnectType", this.ConnectType.ToString());

            // This attribute lets XDeserialize resolve the class by namespace and element name.
            // ParseXmlAttribute has no case for it, so reading ignores it.
            writer.WriteAttributeString("Namespace", ChildNode.SetNameSpace(this.GetType()));
        }

        /// <summary>
        /// Attributes are applied before child elements, so when a value appears both as an
        /// attribute and as an element, the element wins. A null string property written by
        /// WriteXml comes back as an empty string, while an empty IP attribute comes back as null.
        /// </summary>
        public virtual void ReadXml(XmlReader reader)
        {
            reader.MoveToContent();
            // The outer element's name and emptiness are captured now, because the reader moves
            // away from that element before the loop condition is tested.
            string endTag = reader.LocalName;
            bool isEmptyElement = reader.IsEmptyElement;
            // Values written by WriteXml as attributes are read first.
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    ParseXmlAttribute(reader.LocalName, reader.Value);
                }
                while (reader.MoveToNextAttribute());
                // Returns the reader from the last attribute to the element itself, so the loop
                // below starts on an Element node.
                reader.MoveToElement();
            }
            do
            {
                // On the first pass the reader is still on the outer element, so ParseXmlElement
                // receives its name. When that name matches no case, the default Read steps into
                // the content.
                if (reader.NodeType == XmlNodeType.Element)
                {
                    ParseXmlElement(reader);
                    // In a do-while, continue jumps straight to the condition, so no extra Read
                    // runs; ParseXmlElement has already advanced the reader.
                    continue;
                }
                reader.Read();
            }
            // The loop stops at the closing tag named like the outer element, after one pass if
            // that element was empty, or at the end of input.
            while (!(reader.NodeType.Equals(XmlNodeType.EndElement) && reader.LocalName.Equals(endTag))
                    && !isEmptyElement
                    && !reader.NodeType.Equals(XmlNodeType.None));
            // If the loop stopped on an end element, it is consumed here so the caller continues
            // after it.
            if (reader.NodeType == XmlNodeType.EndElement)
                reader.Read();
        }

        /// <summary>
        /// Each known child element sets one property. An empty element resets the property to a
        /// fixed value: null, -1 for RetomSN, Auto for RetomType, and NET for ConnectType. Unknown
        /// element names are passed over with a single Read.
        /// </summary>
        protected virtual void ParseXmlElement(XmlReader reader)
        {
            // Each case either consumes an empty element with one Read or reads its text with
            // ReadElementContentAsString, which also moves past the closing tag. Either way the
            // reader always advances.
            switch (reader.Name)
            {
                case "RetomIP":
                    if (reader.IsEmptyElement) { RetomIP = null; reader.Read(); break; }
                    // IPAddress.Parse throws FormatException on text that is not an address, and
                    // the exception leaves ReadXml.
                    this.RetomIP = IPAddress.Parse(reader.ReadElementContentAsString()); break;
                case "RetomNetMask":
                    if (reader.IsEmptyElement) { RetomNetMask = null; reader.Read(); break; }
                    this.RetomNetMask = IPAddress.Parse(reader.ReadElementContentAsString()); break;
                case "RetomGateWay":
                    if (reader.IsEmptyElement) { RetomGateWay = null; reader.Read(); break; }
                    this.RetomGateWay = IPAddress.Parse(reader.ReadElementContentAsString()); break;
                case "ClientIP":
                    if (reader.IsEmptyElement) { ClientIP = null; reader.Read(); break; }
                    this.ClientIP = IPAddress.Parse(reader.ReadElementContentAsString()); break;
                case "ClientNetMask":
                    if (reader.IsEmptyElement) { ClientNetMask = null; reader.Read(); break; }
                    this.ClientNetMask = IPAddress.Parse(reader.ReadElementContentAsString()); break;
                case "ClientGateWay":
                    if (reader.IsEmptyElement) { ClientGateWay = null; reader.Read(); break; }
                    this.ClientGateWay = IPAddress.Parse(reader.ReadElementContentAsString()); break;
                case "RetomHW":
                    if (reader.IsEmptyElement) { RetomHW = null; reader.Read(); break; }
                    this.RetomHW = reader.ReadElementContentAsString(); break;
                case "ClientInterfaceHW":
                    if (reader.IsEmptyElement) { ClientInterfaceHW = null; reader.Read(); break; }
                    this.ClientInterfaceHW = reader.ReadElementContentAsString(); break;
                case "AssociatedHW":
                    if (reader.IsEmptyElement) { AssociatedHW = null; reader.Read(); break; }
                    this.AssociatedHW = reader.ReadElementContentAsString(); break;
                case "Status":
                    if (reader.IsEmptyElement) { Status = null; reader.Read(); break; }
                    this.Status = reader.ReadElementContentAsString(); break;
                case "RetomID":
                    if (reader.IsEmptyElement) { RetomID = null; reader.Read(); break; }
                    this.RetomID = reader.ReadElementContentAsString(); break;
                case "RetomFW":
                    if (reader.IsEmptyElement) { RetomFW = null; reader.Read(); break; }
                    this.RetomFW = reader.ReadElementContentAsString(); break;
                case "RetomSN":
                    if (reader.IsEmptyElement) { RetomSN = -1; reader.Read(); break; }
                    // XmlConvert.ToInt32 throws on text that is not an integer, such as "12a".
                    this.RetomSN = XmlConvert.ToInt32(reader.ReadElementContentAsString()); break;
                case "Retom_USB_Identity":
                    if (reader.IsEmptyElement) { Retom_USB_Identity = null; reader.Read(); break; }
                    this.Retom_USB_Identity = reader.ReadElementContentAsString(); break;
                case "RetomType":
                    if (reader.IsEmptyElement) { RetomType = RetomTypeEnum.Auto; reader.Read(); break; }
                    // Enum.Parse accepts a member name or a number and throws ArgumentException on
                    // any other text.
                    this.RetomType = (RetomTypeEnum)Enum.Parse(typeof(RetomTypeEnum),
                                        reader.ReadElementContentAsString());
                    break;
                case "ConnectType":
                    if (reader.IsEmptyElement) { ConnectType = ConnectTypeEnum.NET; reader.Read(); break; }
                    this.ConnectType = (ConnectTypeEnum)Enum.Parse(typeof(ConnectTypeEnum),
                                                reader.ReadElementContentAsString());
                    break;
                default:
                    reader.Read(); break;
            }
        }

        /// <summary>
        /// An empty IP value becomes null, but string properties keep the value as given, so an
        /// empty attribute yields an empty string. RetomSN, RetomType and ConnectType throw on
        /// empty or invalid text. Names without a case, such as Namespace, are ignored.
        /// </summary>
        private void ParseXmlAttribute(string name, string value)
        {
            switch (name)
            {
                case "RetomIP": this.RetomIP = string.IsNullOrEmpty(value) ? null : IPAddress.Parse(value); break;
                case "RetomNetMask": this.RetomNetMask = string.IsNullOrEmpty(value) ? null : IPAddress.Parse(value); break;
                case "RetomGateWay": this.RetomGateWay = string.IsNullOrEmpty(value) ? null : IPAddress.Parse(value); break;
                case "ClientIP": this.ClientIP = string.IsNullOrEmpty(value) ? null : IPAddress.Parse(value); break;
                case "ClientNetMask": this.ClientNetMask = string.IsNullOrEmpty(value) ? null : IPAddress.Parse(value); break;
                case "ClientGateWay": this.ClientGateWay = string.IsNullOrEmpty(value) ? null : IPAddress.Parse(value); break;
                case "RetomHW": this.RetomHW = value; break;
                case "ClientInterfaceHW": this.ClientInterfaceHW = value; break;
                case "AssociatedHW": this.AssociatedHW = value; break;
                case "Status": this.Status = value; break;
                case "RetomID": this.RetomID = value; break;
                case "RetomFW": this.RetomFW = value; break;
                case "RetomSN": this.RetomSN = XmlConvert.ToInt32(value); break;
                case "Retom_USB_Identity": this.Retom_USB_Identity = value; break;
                case "RetomType": this.RetomType = (RetomTypeEnum)Enum.Parse(typeof(RetomTypeEnum), value); break;
                case "ConnectType": this.ConnectType = (ConnectTypeEnum)Enum.Parse(typeof(ConnectTypeEnum), value); break;
            }
        }

        /// <summary>
        /// The object's XML shape is described only by WriteXml and ReadXml, so no schema is
        /// supplied.
        /// </summary>
        public virtual System.Xml.Schema.XmlSchema GetSchema()
        {
            return (null);
        }
        #endregion

        #region Чтение и запись списков

        /// <summary>
        /// A null list still produces an empty wrapper element. Each item is written as an element
        /// named after its runtime class's short name. An item that does not implement
        /// IXmlSerializable becomes an empty element, and a null item throws on GetType.
        /// </summary>
        public static void WriteXmlChild<Tlist>(XmlWriter writer, IList<Tlist> list, string ChildnodeName)
        {
            writer.WriteStartElement(ChildnodeName);
            if (list != null)
            {
                foreach (var item in list)
                {
                    Type type = item.GetType();
                    writer.WriteStartElement(type.Name.ToString());
                    if (item is IXmlSerializable)
                        (item as IXmlSerializable).WriteXml(writer);
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// A list created here is passed back through ref, so the caller's variable refers to the
        /// filled list afterwards.
        /// </summary>
        public static void ReadXmlChild<Tlist>(object sender, XmlReader reader, ref IList<Tlist> list)
        {
            if (list == null)
                list = new List<Tlist>();
            ReadXmlChild<Tlist>(sender, reader, list);
        }
        /// <summary>
        /// Rebuilds the list so that, in the end, it holds exactly the children read, in document
        /// order. An existing item whose GUID matches a child is reused in place; any other child
        /// becomes a newly created node.
        /// </summary>
        public static void ReadXmlChild<Tlist>(object sender, XmlReader reader, IList<Tlist> list)
        {
            // An empty wrapper means an empty list: existing items are removed, through
            // RemoveRange when the list supports it. One Read then moves past the wrapper.
            if (reader.IsEmptyElement)
            {
                if (list != null && list.Count > 0)
                    if (list is IAddRemoveRange)
                        ((IAddRemoveRange)list).RemoveRange(list);
                    else
                        list.Clear();
                reader.Read();
                return;
            }
            reader.ReadStartElement();
            int index = 0;
            // Index counts the positions already settled. Every item before it matches a child
            // already read.
            while (((reader.NodeType != XmlNodeType.EndElement))
                    && (reader.MoveToContent() == XmlNodeType.Element))
            {
                string guid_text = reader["GUID"];
                Guid chanel_guid = Guid.Empty;
                // Reuse is attempted only when the child carries a parsable GUID and the list
                // still has an item at the current index. For example, with two items in the list,
                // the third child is always created anew.
                if ((!string.IsNullOrEmpty(guid_text))
                    && (Guid.TryParse(guid_text, out chanel_guid))
                    && (list.Count > index))
                {
                    try
                    {
                        // If several items share the GUID, First picks the earliest one and only
                        // that item is reused.
                        IEnumerable<Tlist> items = list
                                                        .Where(p => p is IChildNode && (p as IChildNode).GUID == chanel_guid);
                        if (items.Count() > 0)
                        {
                            Tlist item = items.First();
                            if (item is IXmlSerializable)
                                (item as IXmlSerializable).ReadXml(reader);
                            // Puts the reused item at the position of its child. For example, a
                            // match found at 3 while index is 1 is moved to 1.
                            if (list.IndexOf(item) != index)
                                MoveAtList(list.IndexOf(item), index, list);
                            index++;
                            continue;
                        }
                    }
                    catch { }
                }
                Tlist chanel = (Tlist)ChildNode.XDeserialize(reader, sender);
                if (chanel != null)
                {
                    // IsEnabled is captured right after deserializing. It is written back below if
                    // inserting or swapping the node has changed it.
                    bool? Enabled = null;
                    if (chanel is IChildNodeName)
                        Enabled = (chanel as IChildNodeName).IsEnabled;
                    if (!list.Contains(chanel))
                        list.Insert(index, chanel);
                    else
                    {
                        // When the node is already in the list, it trades places with the item at
                        // index rather than being inserted a second time.
                        int idx = list.IndexOf(chanel);
                        if (idx != index)
                        {
                            Tlist temp = list[index];
                            list[index] = chanel;
                            list[idx] = temp;
                        }
                    }
                    if ((chanel is IChildNodeName) && ((chanel as IChildNodeName).IsEnabled != Enabled))
                        (chanel as IChildNodeName).IsEnabled = Enabled;
                    index++;
                }
            }
            // Items left past the last child read are dropped. For example, five items and three
            // children leave three items.
            while (index < list.Count)
                list.RemoveAt(index);
            // Consumes the wrapper's closing tag, which the loop stopped on.
            reader.ReadEndElement();
        }

        /// <summary>
        /// Removing first and then inserting shifts the items in between by one place. For example,
        /// moving 3 to 1 turns [A,B,C,D] into [A,D,B,C].
        /// </summary>
        private static void MoveAtList<Tlist>(int oldIndex, int newIndex, IList<Tlist> list)
        {
            Tlist ch = list[oldIndex];
            list.RemoveAt(oldIndex);
            list.Insert(newIndex, ch);
        }

        #endregion

        /// <summary>
        /// Copies the element into a UTF-8 memory stream and reads it back with whitespace ignored.
        /// The reader is positioned on the root element before the reader overload is called.
        /// </summary>
        public static IChildNode XDeserialize(XElement xml, object sender, object[] activationCustomData = null)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                XmlWriterSettings xWSettings = new XmlWriterSettings()
                {
                    OmitXmlDeclaration = true,
                    Indent = true,
                    Encoding = System.Text.Encoding.UTF8
                };
                using (XmlWriter writer = XmlWriter.Create(ms, xWSettings))
                    xml.WriteTo(writer);
                ms.Position = 0;
                XmlReaderSettings rSettings = new XmlReaderSettings() { IgnoreWhitespace = true };
                using (XmlReader reader = XmlReader.Create(ms, rSettings))
                {
                    reader.MoveToContent();
                    return XDeserialize(reader, sender, activationCustomData);
                }
            }
        }

        /// <summary>
        /// The class is resolved from the Namespace attribute plus the element name. Without a
        /// namespace, ChildNode.getTypeByName must return exactly one class. Every failure to
        /// resolve throws, as does a class that does not implement IChildNode.
        /// </summary>
        public static IChildNode XDeserialize(XmlReader reader, object sender, object[] activationCustomData = null)
        {
            string _namespace = ChildNode.GetNameSpace(reader.GetAttribute("Namespace"));
            Type type = null;
            if (!string.IsNullOrEmpty(_namespace))
            {
                // Type.GetType with a name that is not assembly-qualified searches only the
                // calling assembly and the core library.
                type = Type.GetType(_namespace + "." + reader.LocalName);
                if (type == null)
                    throw new Exception(string.Format("Не найден класс: {0} в пространстве имен {1}.", reader.LocalName, _namespace));
            }
            if (type == null)
            {
                Type[] typeS = ChildNode.getTypeByName(reader.LocalName);
                if ((typeS == null) || (typeS.Count() == 0))
                    throw new Exception(string.Format("Не найден класс: {0} в пространстве имен. {1}", reader.LocalName, reader.ToString()));
                if ((typeS != null) && (typeS.Count() > 1))
                    throw new Exception(string.Format("Не удается получить однозначный класс: {0}", reader.LocalName));
                type = typeS[0];
            }

            if ((type != null) && !typeof(IChildNode).IsAssignableFrom(type))
                throw new Exception(string.Format("Класс {0} не является узлом дерева.", type.FullName));

            if (type == null)
                return null;

            // GetMethod looks up the name alone. It throws AmbiguousMatchException when the class
            // has more than one public method named XDeserialize.
            System.Reflection.MethodInfo mi = type.GetMethod("XDeserialize");

            IChildNode item = null;

            // The static method is invoked with no target object and with the reader, the resolved
            // class and the sender as its arguments.
            if (mi != null)
                item = (IChildNode)mi.Invoke(null, new object[] { reader, type, sender });

            // If there is no such method, or it returns null, the class is instantiated through
            // the constructor matching activationCustomData; null selects the parameterless one.
            if (item == null)
                item = (IChildNode)Activator.CreateInstance(type, activationCustomData);
            // ReadXml runs on the node whichever way it was created, so the node's values are
            // always filled from the same reader.
            if (item != null)
                item.ReadXml(reader);
            return item;
        }

        public XElement XSerialize()
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // Because this class implements IXmlSerializable, XmlSerializer wraps the output
                // of WriteXml in a root element for the runtime class. That element's attributes
                // carry all the values.
                XmlSerializer serializer = new XmlSerializer(this.GetType());
                serializer.Serialize(ms, this);
                ms.Position = 0;
                using (XmlReader reader = XmlReader.Create(ms))
                    return XElement.Load(reader);
            }
        }

        /// <summary>
        /// загрузка из XElement 
        /// </summary>
        /// <param name="xml"></param>
        public void FromXElement(XElement xml)
        {
            // Fills this existing instance, with no class lookup. The Namespace attribute on the
            // element is ignored by ParseXmlAttribute.
            using (MemoryStream ms = new MemoryStream())
            {
                XmlWriterSettings xWSettings = new XmlWriterSettings()
                {
                    OmitXmlDeclaration = true,
                    Indent = false,
                    Encoding = System.Text.Encoding.UTF8
                };
                using (XmlWriter writer = XmlWriter.Create(ms, xWSettings))
                    xml.WriteTo(writer);
                ms.Position = 0;
                XmlReaderSettings rSettings = new XmlReaderSettings() { IgnoreWhitespace = true };
                using (XmlReader reader = XmlReader.Create(ms, rSettings))
                {
                    reader.MoveToContent();
                    ReadXml(reader);
                }
            }
        }

        /// <summary>
        /// Сериализация в XElement
        /// </summary>
        /// <returns></returns>
        public XElement ToXElement()
        {
            // Equivalent to XSerialize; it exists as the counterpart of FromXElement.
            return XSerialize();
        }

        public void FromXElementWithValue(XElement xml)
        {
            // The previous value of the static flag is saved so it can be restored after loading.
            // This keeps a nested call from changing the outer caller's setting.
            bool oldLoad = ValueAttribute.LoadValue;
            ValueAttribute.LoadValue = true;
            FromXElement(xml);
            ValueAttribute.LoadValue = oldLoad;
        }
    }
}

using System;
using System.Xml;
using System.Xml.Serialization;

namespace RetBase.Tools.XML
{
    /// <summary>
    /// Сохраняет объект в XML: элемент с именем типа, атрибут Type (полное имя типа для
    /// RetXmlReader.Load) и содержимое, которое пишет сам объект (IXmlSerializable) или XmlSerializer.
    /// </summary>
    public static class RetXmlWriter
    {
        public const string TypeAttribute = "Type";

        public static void Save(object obj, XmlWriter writer)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");
            Type type = obj.GetType();
            // A type marked [XmlRoot(Namespace = ...)] is written in that namespace, so it can be
            // found again by its qualified name.
            XmlRootAttribute root = (XmlRootAttribute)Attribute.GetCustomAttribute(type, typeof(XmlRootAttribute));
            writer.WriteStartElement(type.Name, root != null && root.Namespace != null ? root.Namespace : string.Empty);
            writer.WriteAttributeString(TypeAttribute, type.AssemblyQualifiedName);
            IXmlSerializable serializable = obj as IXmlSerializable;
            if (serializable != null)
                serializable.WriteXml(writer);
            else
                new XmlSerializer(type).Serialize(writer, obj);
            writer.WriteEndElement();
        }
    }
}

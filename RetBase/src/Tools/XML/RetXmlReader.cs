/*
 * Rebuilds an object written by RetXmlWriter.Save, taking its type from the Type attribute of the
 * current element.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace RetBase.Tools.XML
{
    /// <summary>
    /// Восстанавливает объект, сохранённый RetXmlWriter.Save
    /// </summary>
    public static class RetXmlReader
    {
        public static object Load(XmlReader reader)
        {
            reader.MoveToContent();
            string typeName = reader.GetAttribute(RetXmlWriter.TypeAttribute);
            // A missing attribute or an unresolvable type name returns null instead of throwing.
            if (String.IsNullOrEmpty(typeName))
                return null;
            Type type = Type.GetType(typeName, false);
            if (type == null)
                return null;
            if (typeof(IXmlSerializable).IsAssignableFrom(type))
            {
                IXmlSerializable obj = (IXmlSerializable)Activator.CreateInstance(type);
                obj.ReadXml(reader);
                return obj;
            }
            // XmlSerializer content lies inside the wrapper element, so the reader steps in first;
            // an IXmlSerializable object reads the wrapper itself.
            reader.ReadStartElement();
            reader.MoveToContent();
            return new XmlSerializer(type).Deserialize(reader);
        }
    }
}

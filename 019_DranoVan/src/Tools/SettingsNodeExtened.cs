/*
 * Stores a typed value as XmlSerializer output inside a named child element of a settings node,
 * and reads it back. SetNodeValue serializes to a memory stream, parses the result and places its
 * root inside the child. GetNodeValue copies the child's first element into a fresh document,
 * saves it to a stream and deserializes it as T. For example, an int 5 under "Width" is stored as
 * <Width><int>5</int></Width>.
 */
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace DranoVan.Tools
{
    public static class SettingsNodeExtened
    {
      public static bool GetNodeValue<T>(this XElement parent, string value_name, out T value, T def = default(T))
      {
          value = def;
          if (parent == null)
          { 
              return false;
          }

          XElement value_element = parent.Element(value_name);
          
          // A missing or empty child returns false and leaves value at def.
          if (value_element == null || value_element.FirstNode == null)
          {
              return false;
          }

          XElement value_node = value_element.FirstNode as XElement;

          XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
          ns.Add("", "");

          XmlSerializer serializer = new XmlSerializer(typeof(T)); // Deserializer class

          MemoryStream ms = new MemoryStream();
          XmlTextWriter w = new XmlTextWriter(ms, System.Text.Encoding.UTF8);
          XDocument xmlDocument = new XDocument();
          w.Formatting = Formatting.Indented;
          w.IndentChar = ' ';
          // The node already has a parent, so LINQ to XML adds a copy, and the settings tree is
          // not changed.
          xmlDocument.AddFirst(value_node);
          xmlDocument.Save(ms);
          ms.Seek(0, SeekOrigin.Begin);
          object value_read = def;
          try
          {
              value_read = serializer.Deserialize(ms);
              // A failed deserialization only prints the message; the method still returns true,
              // with value left at def.
              value = (T)value_read;
          }
          catch(System.Exception e)
          {
              System.Console.WriteLine(e.Message);
          }
          ms.Close();
          return true;
      }

      
      /// <summary>
      /// Replaces the content of parent/value_name with the XML serialization of value, creating
      /// the element if it is absent.
      /// </summary>
      public static bool SetNodeValue<T>(this XElement parent, string value_name, T value)
      {
          if (parent == null)
          {
              return false;
          }

          XElement value_element = parent.Element(value_name);
          if (value_element == null)
          {
              // An existing element is reused even when empty, so no duplicate with the same name
              // is added.
              value_element = new XElement(value_name);
              parent.Add(value_element);
          }

          XNode value_node = value_element.FirstNode;

          XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
          ns.Add("", "");
          
          XmlSerializer writer = new XmlSerializer(typeof(T));

          MemoryStream ms = new MemoryStream();
          XmlTextWriter w = new XmlTextWriter(ms, System.Text.Encoding.UTF8);
          w.Formatting = Formatting.Indented;
          w.IndentChar = ' ';
          // The empty namespace list keeps the xsi and xsd declarations out of the stored XML.
          writer.Serialize(w, value, ns);
          ms.Seek(0, SeekOrigin.Begin);
          XDocument xmlDocument = XDocument.Load(ms);
          // RemoveAll clears the old content and attributes, so exactly one serialized root is
          // left in the element.
          value_element.RemoveAll();
          XElement xml_node = xmlDocument.FirstNode as XElement;
          value_element.Add(xml_node);
          ms.Close();
          return true;
      }
    }
}

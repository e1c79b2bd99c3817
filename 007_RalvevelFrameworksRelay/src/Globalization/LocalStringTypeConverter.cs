/*
 * Serializes a LocalString as a LocalString element. An optional Invariant child holds the
 * fallback text, and one child per culture has that culture's name as its element name. Reading
 * checks the shape and rejects the whole element on any duplicate culture.
 */
using System.Xml.Linq;
using Ralvevel.Frameworks.Relay.ComponentModel;


namespace Ralvevel.Frameworks.Relay.Globalization
{
    public class LocalStringTypeConverter : XElementGenericTypeConverter<LocalString>
    {
        public override LocalString ConvertGenericFromXml(System.Xml.Linq.XElement xmlValue)
        {
            return FromXmlData(xmlValue);
        }

        public static LocalString FromXmlData(XElement xmlValue)
        {
            // A null element or a root whose name is not "LocalString" returns null rather than an
            // empty value.
            if (xmlValue != null)
            {
                LocalString result = new LocalString();
                if (xmlValue.Name.LocalName == "LocalString")
                {
                    string name;
                    foreach (XElement item in xmlValue.Elements())
                    {
                        name = item.Name.LocalName;
                        // Invariant children set the fallback text instead of adding a dictionary
                        // entry; if there are several, the last one wins.
                        if (name == "Invariant")
                        {
                            result.SetInvariantValue(item.Value);
                        }
                        else
                        {
                            // A second child for the same culture makes the whole element
                            // unreadable, so a null result always means invalid input, never a
                            // partial value.
                            if (result.ContainsKey(name))
                            {
                                return null;
                            }
                            result.Add(name, item.Value);
                        }
                    }
                    return result;
                }
            }
            return null;
        }

        public override XElement ConvertGenericToXml(LocalString value)
        {
            return ToXmlData(value);
        }

        public override DisplayString ConvertGenericToDisplayString(LocalString value)
        {
            return new DisplayString(value.GetValue());
        }

        public static XElement ToXmlData(LocalString value)
        {
            string invariant = value.GetInvariantValue();
            // A null invariant adds no Invariant child, because XElement ignores null content.
            XElement result = new XElement("LocalString", (invariant == null) ? null : new XElement("Invariant", invariant));
            foreach (var item in value)
            {
                // Entries equal to the invariant are left out. After a round trip GetValue still
                // returns the same text for that culture through the fallback, but the key is no
                // longer in the dictionary.
                if (item.Value != invariant)
                {
                    // The culture name becomes the element name, so keys must be valid XML names,
                    // as "ru-RU" is.
                    result.Add(new XElement(item.Key, item.Value));
                }
            }
            return result;
        }
    }
}

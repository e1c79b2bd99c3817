/*
 * Maps a characteristic item to and from an XML "Item" element. The element carries the range as a
 * "Diapason" attribute and the formula as its text. It also builds a one-line display string. The
 * instance overrides delegate to static methods, so other code can call the conversion without a
 * converter instance.
 */
using System;
using System.Xml.Linq;
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Models.Ranges;

namespace Ralvevel.Frameworks.Relay.Models.Characteristics
{
    public class CharacteristicItemDataTypeConverter : XElementGenericTypeConverter<CharacteristicItemData>
    {
        public override CharacteristicItemData ConvertGenericFromXml(XElement xmlValue)
        {
            return FromXml(xmlValue);
        }
        /// <summary>
        /// Returns null in three cases: the element is not named "Item", it has no Diapason
        /// attribute, or RangeTypeConverter cannot parse the attribute. Otherwise the element's
        /// text becomes the formula.
        /// </summary>
        public static CharacteristicItemData FromXml(XElement xmlValue)
        {
            if (xmlValue.Name == "Item")
            {
                XAttribute attr = xmlValue.Attribute("Diapason");
                if (attr != null)
                {
                    Range diapason = RangeTypeConverter.FromString(attr.Value);
                    return
                        diapason == null
                        ? null
                        : new CharacteristicItemData(diapason, xmlValue.Value);
                }
            }
            return null;
        }

        public override XElement ConvertGenericToXml(CharacteristicItemData result)
        {
            return ToXml(result);
        }
        /// <summary>
        /// Produces an element of the form &lt;Item Diapason="range text"&gt;formula&lt;/Item&gt;,
        /// which FromXml reads back.
        /// </summary>
        public static XElement ToXml(CharacteristicItemData result)
        {
            return new XElement("Item",
                new XAttribute("Diapason", RangeTypeConverter.ToString(result.Diapason)),
                result.Formula);
        }

        /// <summary>
        /// Shows the range text, a spaced dash, then the formula, e.g. a range followed by " - "
        /// and the formula.
        /// </summary>
        public override DisplayString ConvertGenericToDisplayString(CharacteristicItemData value)
        {
            return new DisplayString(value.Diapason.ConvertToString(false) + " - " + value.Formula);
        }
    }
}

/*
 * Reads and writes GraphManagerCharacteristic as an element with optional Formula and Tolerance
 * children. A missing child reads back as null, and a null value is left out when writing, so null
 * values survive a save and load.
 */
using System.Linq;
using System.Xml.Linq;
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Models.Characteristics;
using Ralvevel.Frameworks.Relay.Models.Tolerances;

namespace Ralvevel.Frameworks.Relay.Models.Graphs
{
    /// <summary>
    /// Saved results rebuild their manager from this element: the characteristic pieces as the
    /// items CharacteristicItemDataTypeConverter writes, and the tolerance as text.
    /// </summary>
    public class GraphManagerCharacteristicTypeConverter : XElementGenericTypeConverter<GraphManagerCharacteristic>
    {
        public override GraphManagerCharacteristic ConvertGenericFromXml(XElement xmlValue)
        {
            XElement formula = xmlValue.Element("Formula");
            XElement tolerance = xmlValue.Element("Tolerance");
            // Each child of Formula becomes one item, in document order.
            return new GraphManagerCharacteristic(
                formula == null ? null : formula.Elements().Select(CharacteristicItemDataTypeConverter.FromXml).ToList(),
                tolerance == null ? null : tolerance.Value.ConvertTo<Tolerance>());
        }

        public override XElement ConvertGenericToXml(GraphManagerCharacteristic value)
        {
            // XElement ignores null content, so absent parts simply produce no child element.
            return new XElement("GraphManagerCharacteristic",
                value.Formula == null ? null : new XElement("Formula", value.Formula.Select(CharacteristicItemDataTypeConverter.ToXml)),
                value.Tolerance == null ? null : new XElement("Tolerance", value.Tolerance.ConvertToString()));
        }
    }
}

/*
 * Holds the minimum, maximum and step of an analog range and saves them as three child elements,
 * MinValue, MaxValue and StepValue, in that fixed order. ReadXml reads them back in the same
 * order, so the element order in the XML must match.
 */
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace QuaneDor.Info.Base
{
    public class AnalogRangeBase : IXmlSerializable
    {
        public AnalogRangeBase(double min, double max, double step)
        {
            MinValue = min;
            MaxValue = max;
            StepValue = step;
        }

        public double MinValue { get; private set; }
        public double MaxValue { get; private set; }
        public double StepValue { get; private set; }

        public virtual void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("MinValue");
            writer.WriteValue(MinValue);
            writer.WriteEndElement();
            writer.WriteStartElement("MaxValue");
            writer.WriteValue(MaxValue);
            writer.WriteEndElement();
            writer.WriteStartElement("StepValue");
            writer.WriteValue(StepValue);
            writer.WriteEndElement();
        }
        public virtual void ReadXml(XmlReader reader)
        {
            // Each element must appear in the order written; an empty element leaves the current
            // value in place.
            MinValue = ReadValue(reader, "MinValue", MinValue);
            MaxValue = ReadValue(reader, "MaxValue", MaxValue);
            StepValue = ReadValue(reader, "StepValue", StepValue);
        }

        /// <summary>
        /// Reads one element's value, or gives back the value held when the element is empty.
        /// </summary>
        private static double ReadValue(XmlReader reader, string name, double value)
        {
            reader.MoveToContent();
            // Emptiness is captured before ReadStartElement consumes the tag; an empty element has
            // no content or end tag, so the read returns early without calling ReadEndElement.
            bool isEmpty = reader.IsEmptyElement;
            reader.ReadStartElement(name);
            if (isEmpty)
            {
                return value;
            }
            value = reader.ReadContentAsDouble();
            reader.ReadEndElement();
            return value;
        }

        public XmlSchema GetSchema()
        {
            return null;
        }
    }
}

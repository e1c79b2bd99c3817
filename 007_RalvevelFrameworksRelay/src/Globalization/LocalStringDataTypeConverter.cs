/*
 * Converts LocalStringData to and from XML and display text by passing the wrapped LocalString to
 * the static helpers of LocalStringTypeConverter.
 */
using System.Xml.Linq;
using Ralvevel.Frameworks.Relay.ComponentModel;

namespace Ralvevel.Frameworks.Relay.Globalization
{
    public class LocalStringDataTypeConverter : XElementGenericTypeConverter<LocalStringData>
    {
        public override LocalStringData ConvertGenericFromXml(XElement xmlValue)
        {
            LocalString data = LocalStringTypeConverter.FromXmlData(xmlValue);
            // XML that is not a valid LocalString element yields null, not a wrapper around an
            // empty string.
            return (data != null) ? new LocalStringData(data) : null;
        }

        public override XElement ConvertGenericToXml(LocalStringData value)
        {
            return LocalStringTypeConverter.ToXmlData(value.LocalValue);
        }

        public override DisplayString ConvertGenericToDisplayString(LocalStringData value)
        {
            // The display text is the one for the current culture, with fallback to the invariant
            // value.
            return new DisplayString(value.LocalValue.GetValue());
        }
    }
}

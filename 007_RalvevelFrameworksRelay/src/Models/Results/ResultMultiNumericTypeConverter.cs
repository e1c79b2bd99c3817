/*
 * Converts ResultMultiNumeric to and from XML. The shared setting and tolerance are stored as
 * attributes. Each item is written as an Item element named by its key, in the partial form of
 * ResultNumericTypeConverter, so the shared values are not repeated. Reading passes the shared
 * values back in and rebuilds the container through its constructor, which recomputes the combined
 * state.
 */
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Globalization;
using Ralvevel.Frameworks.Relay.Models.Tolerances;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Ralvevel.Frameworks.Relay.Models.Results
{
    public class ResultMultiNumericTypeConverter : XElementGenericTypeConverter<ResultMultiNumeric>
    {
        public override ResultMultiNumeric ConvertGenericFromXml(XElement xmlValue)
        {
            if (xmlValue.Name.LocalName == nameof(ResultMultiNumeric))
            {
                if (xmlValue.IsEmpty)
                {
                    return new ResultMultiNumeric();
                }
                // The Setting attribute is required and must parse as a double. The Tolerance
                // attribute is optional, but when present it must convert.
                var settingAttribute = xmlValue.Attribute("Setting");
                var toleranceAttribute = xmlValue.Attribute("Tolerance");
                var setting = 0D;
                ToleranceReduced tolerance = null;
                if(settingAttribute != null && ConvertionHelper.TryConvertToDouble(settingAttribute.Value, out setting))
                {
                    if(toleranceAttribute == null || ConvertionHelper.TryConvert<ToleranceReduced>(toleranceAttribute.Value, out tolerance))
                    {
                        var xmlItems = xmlValue.Element("Items");
                        if(xmlItems != null)
                        {
                            var items = new Dictionary<string, object>();
                            foreach (var xmlItem in xmlItems.Elements())
                            {
                                // Each item needs a Name attribute: if it is missing, reading
                                // .Value throws. A repeated name throws from Dictionary.Add.
                                items.Add(xmlItem.Attribute("Name").Value, ResultNumericTypeConverter.FromXml(xmlItem, true, setting, tolerance));
                            }
                            // A missing tolerance arrives here as null, and the constructor turns
                            // it into an empty ToleranceReduced.
                            return new ResultMultiNumeric(setting, items, tolerance);
                        }
                    }
                }
            }
            return null;
        }
        public override XElement ConvertGenericToXml(ResultMultiNumeric result)
        {
            var container = new XElement(nameof(ResultMultiNumeric));
            // A result whose IsValid is null is written as a bare element, which reads back as a
            // parameterless instance.
            if (result.IsValid.HasValue)
            {
                container.Add(new XAttribute("Setting", ConvertionHelper.ConvertToString(result.Setting)));
                // An empty tolerance is left out; on reading, its absence becomes null and then an
                // empty tolerance again.
                if (!result.Tolerance.IsEmpty())
                {
                    container.Add(new XAttribute("Tolerance", ConvertionHelper.ConvertToString(result.Tolerance)));
                }
                var xmlItems = new XElement("Items");
                foreach (var item in result.Items)
                {
                    // Items are written in partial form, so the setting and tolerance appear only
                    // once, on the container.
                    xmlItems.Add(ResultNumericTypeConverter.ToXml(item.Value, new XElement("Item", new XAttribute("Name", item.Key)), true));
                }
                container.Add(xmlItems);
            }
            return container;
        }
    }
}

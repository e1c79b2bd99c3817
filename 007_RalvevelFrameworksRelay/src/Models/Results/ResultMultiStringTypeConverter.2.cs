/*
 * Reads and writes ResultMultiString as XML with a required Setting element and an Items list of
 * named Item elements, each handled by ResultStringTypeConverter. A wrong root name, or a missing
 * Setting or Items, gives null, and an empty root gives a parameterless instance.
 */
using Ralvevel.Frameworks.Relay.Globalization;
using Ralvevel.Frameworks.Relay.ComponentModel;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Ralvevel.Frameworks.Relay.Models.Results
{
    public class ResultMultiStringTypeConverter : XElementGenericTypeConverter<ResultMultiString>
    {
        public override ResultMultiString ConvertGenericFromXml(XElement xmlValue)
        {
            if (xmlValue.Name.LocalName == "ResultMultiString")
            {
                if (xmlValue.IsEmpty)
                    return new ResultMultiString();
                XElement element = xmlValue.Element("Setting");
                LocalString localSetting;
                // The parsed setting is passed to every item's reader, so all items share it.
                if (element != null && LocalString.TryConvertFromXElement(element, out localSetting, true))
                {
                    XElement items = xmlValue.Element("Items");
                    if (items != null)
                    {
                        var localItems = new Dictionary<string, object>();
                        // Each Item must carry a Name attribute; duplicate names make Add throw.
                        foreach (var item in items.Elements())
                            localItems.Add(item.Attribute("Name").Value, ResultStringTypeConverter.FromXml(item, true, localSetting));
                        return new ResultMultiString(localSetting, localItems);
                    }
                }
            }
            return null;
        }
        public override XElement ConvertGenericToXml(ResultMultiString result)
        {
            XElement xml = new XElement("ResultMultiString");
            // Content is written only when IsValid has a value; otherwise the element stays empty.
            if (result.IsValid.HasValue)
            {
                xml.Add(new XElement("Setting", result.Setting.LocalValue.ConvertToXElement()));
                XElement items = new XElement("Items");
                foreach (var item in result.Items)
                    items.Add(ResultStringTypeConverter.ToXml(item.Value, new XElement("Item", new XAttribute("Name", item.Key)), true));
                xml.Add(items);
            }
            return xml;
        }
    }
}

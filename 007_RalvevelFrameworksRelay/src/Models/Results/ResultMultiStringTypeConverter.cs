/*
 * Converts ResultMultiString to and from XML. The shared setting is stored once in a Setting
 * element, and each item is written as an Item element named by its key, in the partial form of
 * ResultStringTypeConverter. Reading rebuilds the container through its constructor, which
 * recomputes the combined state.
 */
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Globalization;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Ralvevel.Frameworks.Relay.Models.Results
{
    public class ResultMultiStringTypeConverter : XElementGenericTypeConverter<ResultMultiString>
    {
        public override ResultMultiString ConvertGenericFromXml(XElement xmlValue)
        {
            return FromXml(xmlValue);
        }

        /// <summary>
        /// With partial set, the element name is not checked and no Setting element is read; the
        /// setting argument is used instead. The key converters are passed only to the constructor.
        /// </summary>
        public static ResultMultiString FromXml(XElement xmlValue, bool partial = false, LocalString setting = null, Func<string, LocalString> keyDescriptionConverter = null, Func<string, LocalString> keyDescriptionExtendedConverter = null)
        {
            if (partial || xmlValue.Name.LocalName == nameof(ResultMultiString))
            {
                if (xmlValue.IsEmpty)
                {
                    // An empty element reads back as a parameterless instance, whose Setting is
                    // null.
                    return new ResultMultiString();
                }
                if (!partial)
                {
                    var xmlSetting = xmlValue.Element("Setting");
                    // Outside partial mode a Setting element that converts is required, or null is
                    // returned.
                    if (xmlSetting == null || !LocalString.TryConvertFromXElement(xmlSetting, out setting, true))
                    {
                        return null;
                    }
                }

                var xmlItems = xmlValue.Element("Items");
                if (xmlItems != null)
                {
                    var items = new Dictionary<string, object>();
                    foreach (var xmlItem in xmlItems.Elements())
                    {
                        // A missing Name attribute throws here, and a repeated name throws from
                        // Dictionary.Add. Each item receives the shared setting.
                        items.Add(xmlItem.Attribute("Name").Value, ResultStringTypeConverter.FromXml(xmlItem, true, setting));
                    }
                    return new ResultMultiString(setting, items, keyDescriptionConverter, keyDescriptionExtendedConverter);
                }
            }
            return null;
        }

        public override XElement ConvertGenericToXml(ResultMultiString result)
        {
            return ToXml(result);
        }

        public static XElement ToXml(ResultMultiString result, XElement container = null, bool partial = false)
        {
            container = container ?? new XElement(nameof(ResultMultiString));
            // A result whose IsValid is null is written as a bare element.
            if (result.IsValid.HasValue)
            {
                if (!partial)
                {
                    container.Add(new XElement("Setting", result.Setting.LocalValue.ConvertToXElement()));
                }
                var xmlItems = new XElement("Items");
                foreach (var item in result.Items)
                {
                    // Items are written in partial form, so the shared setting is stored only
                    // once, in the container's Setting element.
                    xmlItems.Add(ResultStringTypeConverter.ToXml(item.Value, new XElement("Item", new XAttribute("Name", item.Key)), true));
                }
                container.Add(xmlItems);
            }
            return container;
        }
    }
}

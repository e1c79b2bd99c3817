/*
 * Converts ResultString to and from XML. ToXml writes the setting, any non-empty descriptions, and
 * each value tagged by its kind: State for ResultState, the LocalString's own element, or Value
 * for plain text. FromXml reverses that mapping and passes the values to the ResultString
 * constructor, which recomputes the state. The partial form leaves the setting to the caller, as
 * ResultMultiString does.
 */
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Globalization;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Ralvevel.Frameworks.Relay.Models.Results
{
    public class ResultStringTypeConverter : XElementGenericTypeConverter<ResultString>
    {
        public override ResultString ConvertGenericFromXml(XElement xmlValue)
        {
            return FromXml(xmlValue);
        }
        /// <summary>
        /// With partial set, the element name is not checked and the setting argument is used
        /// instead of a Setting element.
        /// </summary>
        public static ResultString FromXml(XElement xmlValue, bool partial = false, LocalString setting = null)
        {
            if (partial || xmlValue.Name.LocalName == nameof(ResultString))
            {
                if(xmlValue.IsEmpty)
                {
                    // An empty element, such as ToXml writes for a result whose IsValid is null,
                    // reads back as a parameterless ResultString.
                    return new ResultString();
                }
                var values = xmlValue.Element("Values");
                LocalString
                    description,
                    descriptionExtended;
                // Values is required, and both description conversions must succeed; otherwise
                // null is returned.
                if (values != null
                    && LocalString.TryConvertFromXElement(xmlValue.Element("Description"), out description, true)
                    && LocalString.TryConvertFromXElement(xmlValue.Element("DescriptionExtended"), out descriptionExtended, true)
                    )
                {
                    if (!partial)
                    {
                        var xmlSetting = xmlValue.Element("Setting");
                        // Outside partial mode the Setting element is required and must convert.
                        if (xmlSetting == null || !LocalString.TryConvertFromXElement(xmlSetting, out setting, true))
                        {
                            return null;
                        }
                    }
                    var valuesList = new List<object>();
                    foreach (var xmlValueValue in values.Elements())
                    {
                        switch (xmlValueValue.Name.LocalName)
                        {
                            // A State element that converts is added as a ResultState. If
                            // conversion fails, break falls through to the raw-text add below, and
                            // the constructor then treats that text as ExtendError.
                            case "State": { if (ConvertionHelper.TryConvert<ResultState>(xmlValueValue.Value, out var stateValue)) { valuesList.Add(stateValue); continue; } } break;
                            // Value elements skip the LocalString attempt and are kept as raw
                            // strings.
                            case "Value": break;
                            default:
                                LocalString valueValue;
                                // Any other element name is tried as a LocalString. On failure,
                                // its text is added as a plain string.
                                if (LocalString.TryConvertFromXElement(xmlValueValue, out valueValue, false))
                                {
                                    valuesList.Add(valueValue);
                                    continue;
                                }
                                break;
                        }
                        // Reached only by the break paths; the successful branches continue the
                        // loop before this line.
                        valuesList.Add(xmlValueValue.Value);
                    }
                    // The state is not read from the XML; the constructor recomputes it from the
                    // rebuilt values.
                    return new ResultString(setting, valuesList.ToArray(), description, descriptionExtended);
                }
            }
            return null;
        }
        public override XElement ConvertGenericToXml(ResultString result)
        {
            return ToXml(result);
        }
        public static XElement ToXml(ResultString result, XElement container = null, bool partial = false)
        {
            container = container ?? new XElement(nameof(ResultString));
            if (result.IsValid.HasValue)
            {
                if (!partial)
                {
                    // With partial set, the setting is left out because the caller stores it
                    // elsewhere.
                    container.Add(new XElement("Setting", result.Setting.LocalValue.ConvertToXElement()));
                }
                var description = result.Description.LocalValue;
                // Empty descriptions are left out, matching the reader's optional conversion.
                if (!description.IsEmpty())
                {
                    container.Add(new XElement("Description", description.ConvertToXElement()));
                }
                var descriptionExtended = result.DescriptionExtended.LocalValue;
                if (!descriptionExtended.IsEmpty())
                {
                    container.Add(new XElement("DescriptionExtended", descriptionExtended.ConvertToXElement()));
                }
                var values = new XElement("Values");
                foreach (var value in result.Values)
                {
                    XElement valueElement;
                    // ResultState values are written as State elements so that FromXml can turn
                    // them back into states instead of plain text.
                    if (value is ResultState)
                    {
                        valueElement = new XElement("State", ConvertionHelper.ConvertToString(value));
                    }
                    else
                    {
                        var valueLocalString = value as LocalString;
                        if (valueLocalString != null)
                        {
                            valueElement = valueLocalString.ConvertToXElement();
                        }
                        else
                        {
                            // Other values are written as Value text. They read back as strings,
                            // which the constructor treats as ExtendError text.
                            valueElement = new XElement("Value", ConvertionHelper.ConvertToString(value));
                        }
                    }
                    values.Add(valueElement);
                }
                container.Add(values);
            }
            return container;
        }
    }
}

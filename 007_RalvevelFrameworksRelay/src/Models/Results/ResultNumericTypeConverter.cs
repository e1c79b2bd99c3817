/*
 * Converts ResultNumeric values to and from XML elements. The instance overrides pass straight to
 * the static FromXml and ToXml in full mode, where the element carries its own Setting and
 * Tolerance attributes. In partial mode those two values are left out of the written XML, and on
 * reading they come from the caller's parameters instead, so an enclosing format can store them
 * elsewhere. Reading returns null when the element's structure or a required value does not parse.
 * Writing puts nothing into the container when the result's IsValid is null.
 */
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Models.Tolerances;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Ralvevel.Frameworks.Relay.Models.Results
{
    /// <summary>
    ///     Class that implements a type converter for ResultNumeric class convert to and from XElements.
    /// </summary>
    public class ResultNumericTypeConverter : XElementGenericTypeConverter<ResultNumeric>
    {
        #region Overrides

        /// <summary>
        /// Full-mode read: the root must be named ResultNumeric and carry a Setting attribute that
        /// parses, otherwise null is returned.
        /// </summary>
        public override ResultNumeric ConvertGenericFromXml(XElement xmlValue)
        {
            return FromXml(xmlValue);
        }

        public override XElement ConvertGenericToXml(ResultNumeric result)
        {
            return ToXml(result);
        }

        #endregion

        #region Statics
        /// <summary>
        /// In partial mode the root name is not checked, and setting and tolerance are taken from
        /// the parameters. In full mode both parameters are overwritten from the element's
        /// attributes.
        /// </summary>
        public static ResultNumeric FromXml(XElement xmlValue, bool partial = false, double setting = 0, ToleranceReduced tolerance = null)
        {
            if (partial || xmlValue.Name.LocalName == "ResultNumeric")
            {
                // A self-closing element yields a default ResultNumeric rather than null, even
                // though it has no Values child.
                if (xmlValue.IsEmpty)
                    return new ResultNumeric();
                else
                {
                    var values = xmlValue.Element("Values");

                    LocalString description;
                    LocalString descriptionExtended;
                    // A non-empty element needs a Values child, and both description conversions
                    // must succeed; any failure here falls through to the final null.
                    if (values != null &&
                        LocalString.TryConvertFromXElement(xmlValue.Element("Description"), out description, true) &&
                        LocalString.TryConvertFromXElement(xmlValue.Element("DescriptionExtended"), out descriptionExtended, true))
                    {
                        if (!partial)
                        {
                            var settingAttr = xmlValue.Attribute("Setting");
                            if ((settingAttr == null) || (!ConvertionHelper.TryConvertToDouble(settingAttr.Value, out setting)))
                                return null;

                            // Tolerance is optional. Without the attribute the tolerance stays as
                            // passed (null by default), but an attribute that does not parse
                            // rejects the whole element.
                            var toleranceAttr = xmlValue.Attribute("Tolerance");
                            if (toleranceAttr != null)
                            {
                                tolerance = ToleranceReducedTypeConverter.FromString(toleranceAttr.Value);
                                if (tolerance == null)
                                    return null;
                            }
                        }

                        var invert = false;
                        var invertAttr = xmlValue.Attribute("Invert");
                        // The result of TryConvert is ignored, so an Invert attribute that does
                        // not parse does not reject the element.
                        if (invertAttr != null)
                            ConvertionHelper.TryConvert<bool>(invertAttr.Value, out invert);

                        var valuesList = new List<object>();
                        foreach (XElement item in values.Elements())
                        {
                            LocalString localItem;
                            double numericItem;
                            // Child elements named Value are read as doubles when they parse and
                            // otherwise kept as raw strings; other names are tried as LocalString.
                            if (item.Name.LocalName != "Value" && LocalString.TryConvertFromXElement(item, out localItem, false))
                                valuesList.Add(localItem);
                            else if (item.Name.LocalName == "Value" && ConvertionHelper.TryConvertToDouble(item.Value, out numericItem))
                                valuesList.Add(numericItem);
                            else
                                valuesList.Add(item.Value);
                        }

                        // The values reach the constructor as an object array in document order,
                        // mixing double, LocalString and string entries.
                        return new ResultNumeric(setting, valuesList.ToArray(), tolerance, description, descriptionExtended, invert);
                    }
                }
            }
            return null;
        }

        public static XElement ToXml(ResultNumeric result, XElement container = null, bool partial = false)
        {
            // A caller's container receives these attributes and children directly. Otherwise a
            // new root named ResultNumeric is made, which is the name FromXml checks in full mode.
            container = container ?? new XElement("ResultNumeric");

            // A result whose IsValid is null leaves a new container empty, and FromXml reads an
            // empty element back as a default ResultNumeric.
            if (result.IsValid != null)
            {
                if (!partial)
                {
                    container.Add(new XAttribute("Setting", ConvertionHelper.ConvertToString(result.Setting)));
                    if(!result.Tolerance.IsEmpty())
                        container.Add(new XAttribute("Tolerance", ToleranceReducedTypeConverter.ToString(result.Tolerance)));
                }

                var description = result.Description.LocalValue;
                if (!description.IsEmpty())
                    container.Add(new XElement("Description", description.ConvertToXElement()));

                var descriptionExtended = result.DescriptionExtended.LocalValue;
                if (!descriptionExtended.IsEmpty())
                    container.Add(new XElement("DescriptionExtended", descriptionExtended.ConvertToXElement()));

                // Invert is written only when true, because FromXml starts from false when the
                // attribute is absent.
                if (result.Invert)
                    container.Add(new XAttribute("Invert", ConvertionHelper.ConvertToString(result.Invert)));

                var values = new XElement("Values");
                var resultValues = result.Values;
                var resultValuesCount = resultValues.Length;
                for (int i = 0; i < resultValuesCount; i++)
                {
                    var value = resultValues[i];
                    XElement valueItem;
                    // Doubles and every value that is not a LocalString both go into Value
                    // elements. On reading, any Value text that parses as a double comes back as a
                    // double, so a string such as 3 written here returns as the number 3.
                    if (value is double)
                        valueItem = new XElement("Value", ConvertionHelper.ConvertToString((double)value));
                    else if (value is LocalString)
                        valueItem = (value as LocalString).ConvertToXElement();
                    else
                        valueItem = new XElement("Value", ConvertionHelper.ConvertToString(value));

                    values.Add(valueItem);
                }

                container.Add(values);
            }
            return container;
        }
        #endregion
    }
}

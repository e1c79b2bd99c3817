/*
 * Converts ResultGraph to and from XML. FromXml reads the description elements, the type, an
 * optional manager rebuilt from its stored class name, and the list of values. It then passes them
 * to the ResultGraph constructor, which recomputes the state instead of reading it from the XML.
 * ToXml writes the same elements so that a round trip gives back equivalent values. The partial
 * flag lets a caller supply its own container and handle Type and Manager itself.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Globalization;
using Ralvevel.Frameworks.Relay.Models.Graphs;

namespace Ralvevel.Frameworks.Relay.Models.Results
{
    public class ResultGraphTypeConverter : XElementGenericTypeConverter<ResultGraph>
    {
        public override ResultGraph ConvertGenericFromXml(XElement xmlValue)
        {
            return FromXml(xmlValue);
        }
        /// <summary>
        /// With partial set, the element name is not checked and Type and Manager are not read; the
        /// type and manager arguments are used instead.
        /// </summary>
        public static ResultGraph FromXml(XElement xmlValue, bool partial = false, LocalString type = null, IGraphManager manager = null)
        {
            if (partial || xmlValue.Name.LocalName == nameof(ResultGraph))
            {
                // An empty element, such as ToXml writes for a result whose IsValid is null, reads
                // back as a parameterless ResultGraph.
                if (xmlValue.IsEmpty)
                {
                    return new ResultGraph();
                }
                var values = xmlValue.Element("Values");
                LocalString
                    description,
                    descriptionExtended;
                // The Values element is required, and both description conversions must succeed;
                // otherwise null is returned.
                if (values != null
                    && LocalString.TryConvertFromXElement(xmlValue.Element("Description"), out description, true)
                    && LocalString.TryConvertFromXElement(xmlValue.Element("DescriptionExtended"), out descriptionExtended, true)
                    )
                {
                    if (!partial)
                    {
                        var xmlType = xmlValue.Element("Type");
                        // Outside partial mode the Type element is required and must convert, or
                        // no graph is returned.
                        if (xmlType == null || !LocalString.TryConvertFromXElement(xmlType, out type, true))
                        {
                            return null;
                        }

                        // The manager is optional. Its Class attribute holds the
                        // assembly-qualified name that ToXml writes, and the type must implement
                        // IGraphManager before its first child element is converted into an
                        // instance.
                        var xmlManager = xmlValue.Element("Manager");
                        if (xmlManager != null)
                        {
                            var xmlManagerClass = xmlManager.Attribute("Class");
                            if (xmlManagerClass != null)
                            {
                                try
                                {
                                    var managerType = Type.GetType(xmlManagerClass.Value);
                                    if (managerType != null
                                        && typeof(IGraphManager).IsAssignableFrom(managerType)
                                        && ConvertionHelper.TryConvertType(managerType, xmlManager.FirstNode as XElement, out var managerValue))
                                    {
                                        manager = managerValue as IGraphManager;
                                    }
                                }
                                catch { }
                            }
                        }
                    }
                    var valuesList = new List<object>();
                    foreach (var xmlValueValue in values.Elements())
                    {
                        switch (xmlValueValue.Name.LocalName)
                        {
                            // The Points text is parsed here, and whatever FromString returns is
                            // added; a null would later make the graph Error.
                            case "Points": valuesList.Add(PointsContainerTypeConverter.FromString(xmlValueValue.Value)); break;
                            default:
                                LocalString valueValue;
                                // Elements other than Value are first tried as a LocalString.
                                // Value elements, and elements that fail that conversion, are kept
                                // as raw text, which SetResults then tries to parse as points.
                                if(xmlValueValue.Name.LocalName != "Value" && LocalString.TryConvertFromXElement(xmlValueValue, out valueValue, false))
                                {
                                    valuesList.Add(valueValue);
                                }
                                else
                                {
                                    valuesList.Add(xmlValueValue.Value);
                                }
                                break;
                        }
                    }
                    // The state is not stored in the XML; the constructor recomputes it from these
                    // values.
                    return new ResultGraph(type, valuesList.ToArray(), manager, description, descriptionExtended);
                }
            }
            return null;
        }
        public override XElement ConvertGenericToXml(ResultGraph result)
        {
            return ToXml(result);
        }
        /// <summary>
        /// With partial set, Type and Manager are left out so the caller can store them elsewhere,
        /// and a supplied container receives the remaining elements.
        /// </summary>
        public static XElement ToXml(ResultGraph result, XElement container = null, bool partial = false)
        {
            container = container ?? new XElement(nameof(ResultGraph));
            // A result whose IsValid is null is written as a bare element, which FromXml reads
            // back as an empty graph.
            if (result.IsValid.HasValue)
            {
                if (!partial)
                {
                    container.Add
                    (
                        new XElement("Type", result.Type.LocalValue.ConvertToXElement()),
                        result.Manager == null ? null : new XElement("Manager", new XAttribute("Class", result.Manager.GetType().AssemblyQualifiedName), ConvertionHelper.ConvertToXElement(result.Manager))
                    );
                }
                var description = result.Description.LocalValue;
                // Empty descriptions are left out; the reader's conversion of a missing element is
                // expected to accept the absence.
                if(!description.IsEmpty())
                {
                    container.Add(new XElement("Description", description.ConvertToXElement()));
                }
                var descriptionExtended = result.DescriptionExtended.LocalValue;
                if(!descriptionExtended.IsEmpty())
                {
                    container.Add(new XElement("DescriptionExtended", descriptionExtended.ConvertToXElement()));
                }
                var values = new XElement("Values");
                foreach (var value in result.Values)
                {
                    XElement valueElement;
                    // The element names match what FromXml reads: points go to Points, a
                    // LocalString writes its own element, and anything else goes to Value as text.
                    if (value is PointsContainer)
                    {
                        valueElement = new XElement("Points", PointsContainerTypeConverter.ToString(value as PointsContainer));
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

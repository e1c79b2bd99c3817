/*
 * Reads and writes ResultMultiGraph as XML: a Type element, an optional Manager element and an
 * Items list with one named Item per result. Reading returns null when the root name, Type or
 * Items is wrong or missing. An empty root element gives a parameterless instance.
 */
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Globalization;
using Ralvevel.Frameworks.Relay.Models.Graphs;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Ralvevel.Frameworks.Relay.Models.Results
{
    public class ResultMultiGraphTypeConverter : XElementGenericTypeConverter<ResultMultiGraph>
    {
        public override ResultMultiGraph ConvertGenericFromXml(XElement xmlValue)
        {
            if (xmlValue.Name.LocalName == "ResultMultiGraph")
            {
                if (xmlValue.IsEmpty)
                    return new ResultMultiGraph();
                XElement typeElement = xmlValue.Element("Type");
                LocalString local;
                // Type is required: a missing or unconvertible Type element makes the whole
                // conversion return null.
                if (typeElement != null && LocalString.TryConvertFromXElement(typeElement, out local, true))
                {
                    IGraphManager manager = null;
                    XElement managerElement = xmlValue.Element("Manager");
                    if (managerElement != null)
                    {
                        // The Class attribute holds an assembly-qualified type name. That type
                        // must implement IGraphManager, and its settings are read from the
                        // element's first child. Any exception is swallowed, which leaves manager
                        // null rather than failing the load.
                        XAttribute typeAttribute = managerElement.Attribute("Class");
                        if (typeAttribute != null)
                            try
                            {
                                object current;
                                Type managerType = Type.GetType(typeAttribute.Value);
                                if (managerType != null && typeof(IGraphManager).IsAssignableFrom(managerType) && ConvertionHelper.TryConvertType(managerType, managerElement.FirstNode as XElement, out current))
                                    manager = current as IGraphManager;
                            }
                            catch
                            { }
                    }
                    XElement items = xmlValue.Element("Items");
                    if (items != null)
                    {
                        var localItems = new Dictionary<string, object>();
                        // Every Item needs a Name attribute, and a repeated Name makes
                        // Dictionary.Add throw.
                        foreach (var item in items.Elements())
                            localItems.Add(item.Attribute("Name").Value, ResultGraphTypeConverter.FromXml(item, true, local, manager));
                        return new ResultMultiGraph(local, localItems, manager);
                    }
                }
            }
            return null;
        }
        public override XElement ConvertGenericToXml(ResultMultiGraph result)
        {
            XElement xml = new XElement("ResultMultiGraph");
            // Content is written only when IsValid has a value; otherwise an empty element is
            // written, which reads back as a parameterless instance.
            if (result.IsValid.HasValue)
            {
                // When Manager is null, null is passed to Add and no Manager element appears; the
                // Class attribute uses the runtime type so reading can find it again.
                xml.Add(new XElement("Type", result.Type.LocalValue.ConvertToXElement()), result.Manager == null ? null : new XElement("Manager", new XAttribute("Class", result.Manager.GetType().AssemblyQualifiedName), ConvertionHelper.ConvertToXElement(result.Manager)));
                XElement items = new XElement("Items");
                foreach (var item in result.Items)
                    items.Add(ResultGraphTypeConverter.ToXml(item.Value, new XElement("Item", new XAttribute("Name", item.Key)), true));
                xml.Add(items);
            }
            return xml;
        }
    }
}

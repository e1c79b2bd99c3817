/*
 * Creates nodes from an XML template element and stamps each one with the template's file name.
 * The node type is resolved once, from the element's Type attribute.
 */
using System;
using System.Xml.Linq;
using Ralvevel.Frameworks.Relay;
using Ralvevel.Frameworks.Relay.Xml;

namespace Ralvevel.Frameworks.Relay.Structure.Nodable
{
    using Ralvevel;
    public class NodeXmlActivator : INodeActivator
    {
        public NodeXmlActivator(String fileName, XElement element)
        {
            #region Проверка

            FileName = fileName;
            Element = element;
            // A missing Type attribute throws here, at construction, not at Create.
            Type = TypesHelper.GetType(element.Attribute("Type").Value);

            #endregion
        }

        public Type Type { get; private set; }
        public Node Create()
        {
            // Creation goes through EvaluationHelper.TryGet, so the result can be null.
            // TemplateXml is set only when a node was built.
            Node result = EvaluationHelper.TryGet(() => NodeFactory.CreateInstanceFromXml(Element, XSerializableMode.System));
            if (result != null)
                result.TemplateXml = FileName;
            return result;
        }
        public XElement Element { get; private set; }
        public String FileName { get; private set; }
        public override string ToString()
        {
            return Type.FullName + "[" + FileName + "]";
        }
    }
}

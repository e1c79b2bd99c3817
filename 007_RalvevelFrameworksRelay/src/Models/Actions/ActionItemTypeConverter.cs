/*
 * Converts action items to and from their text form and to and from an XML element.
 * ConvertGenericFromText and ConvertGenericToText map between an item and its Id alone. FromXml
 * and ToXml carry the whole item: the Id, the description, the TargetType of the external action,
 * and Path and Parameters when the action runs a process. FromXml returns null for an element it
 * cannot read.
 */
using System;
using System.Xml.Linq;
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Models.ExternalEvaluators;
using Ralvevel.Frameworks.Relay.Xml;

namespace Ralvevel.Frameworks.Relay.Models.Actions
{
    /// <summary>
    /// Text form of an action item is its Id ("" for the empty item); the limiter stores each item
    /// as an "ActionItem" element with Id, description and the external action.
    /// </summary>
    public class ActionItemTypeConverter : TextGenericTypeConverter<ActionItem>
    {
        protected override ActionItem ConvertGenericFromText(string stringValue)
        {
            // Null and "" both give the empty item; any other text, whitespace included, becomes a
            // new item with that text as its Id.
            return String.IsNullOrEmpty(stringValue) ? ActionItem.Empty() : new ActionItem(stringValue);
        }

        protected override string ConvertGenericToText(ActionItem value)
        {
            // A null item and the empty item both become "", which reads back as the empty item.
            return value != null && !value.IsEmpty ? value.Id : "";
        }

        public static ActionItem FromXml(XElement xmlValue)
        {
            var attrId = xmlValue.Attribute("Id");
            // A wrong element name or a missing Id attribute gives null rather than an exception,
            // so callers must check the result.
            if (xmlValue.Name.LocalName != "ActionItem" || attrId == null)
                return null;

            LocalString description = null;
            var xDescription = xmlValue.Element("Description");
            if (xDescription != null)
                ConvertionHelper.TryConvert(xDescription, out description);

            var action = new ExternalAction
            {
                TargetType = xmlValue.GetAttributeDataOrDefault("TargetType", ExternalActionEnum.None)
            };
            // Path and Parameters are read only when the engine for the target type is the process
            // engine; for other kinds they are dropped.
            var process = action.TargetEngine as ExternalActionEngine_Process;
            if (process != null)
            {
                process.Path = xmlValue.GetDataOrDefault<string>("Path", null);
                process.Parameters = xmlValue.GetDataOrDefault<string>("Parameters", null);
            }

            return new ActionItem(attrId.Value, description, action);
        }

        public static XElement ToXml(ActionItem item)
        {
            // There is no null check here, unlike ConvertGenericToText, so item and item.Value
            // must be non-null.
            var process = item.Value.TargetEngine as ExternalActionEngine_Process;
            // XElement skips null content, so Path and Parameters are written only for a process
            // engine that has them set, the same optional shape that FromXml reads.
            return new XElement("ActionItem",
                                new XAttribute("Id", item.Id),
                                new XAttribute("TargetType", item.Value.TargetType.ToString()),
                                new XElement("Description", item.LocalDescription.ConvertToXElement()),
                                process == null || process.Path == null ? null : new XElement("Path", process.Path),
                                process == null || process.Parameters == null ? null : new XElement("Parameters", process.Parameters));
        }
    }
}

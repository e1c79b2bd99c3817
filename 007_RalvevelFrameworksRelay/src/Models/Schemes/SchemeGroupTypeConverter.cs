/*
 * Converts a SchemeGroup to and from a SchemeGroup element with one child per item, handing each
 * item to SchemeItemTypeConverter.
 */
using System.Xml.Linq;
using Ralvevel.Frameworks.Relay.ComponentModel;


namespace Ralvevel.Frameworks.Relay.Models.Schemes
{
    public class SchemeGroupTypeConverter : XElementGenericTypeConverter<SchemeGroup>
    {
        public override SchemeGroup ConvertGenericFromXml(XElement xmlValue)
        {
            return FillFromXml(xmlValue, new SchemeGroup());
        }

        /// <summary>
        /// Fills a group the caller supplies. A wrong root name returns null, and so does any child
        /// that fails to parse, but items added before the failure stay in the group that was
        /// passed in.
        /// </summary>
        public static SchemeGroup FillFromXml(XElement xmlValue, SchemeGroup group)
        {
            if (xmlValue.Name.LocalName == "SchemeGroup")
            {
                SchemeItem item;
                foreach (XElement element in xmlValue.Elements())
                {
                    item = SchemeItemTypeConverter.FromXml(element);
                    if (item == null)
                    {
                        return null;
                    }
                    group.Add(item);
                }
                return group;
            }
            return null;
        }

        public override XElement ConvertGenericToXml(SchemeGroup group)
        {
            XElement result = new XElement("SchemeGroup");
            SchemeItem item;
            for (int i = 0, tc = group.Count; i < tc; i++)
            {
                // The as-cast yields null for any entry that is not a SchemeItem.
                item = group[i] as SchemeItem;
                // Empty items are not written, so reading the XML back can give a group with fewer
                // items than were saved.
                if (!item.IsEmpty)
                {
                    result.Add(SchemeItemTypeConverter.ToXml(item));
                }
            }
            return result;
        }
    }
}

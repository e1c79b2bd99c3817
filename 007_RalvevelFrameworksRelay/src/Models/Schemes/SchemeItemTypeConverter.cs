/*
 * Converts SchemeItem to and from text and XML. The text form is just the Id: empty text maps to
 * the Empty placeholder, and null or the placeholder map back to an empty string. The XML form
 * always writes Id and Description, then IsEditable for system items or Width and Data for
 * editable ones. FromXml reads that layout back and returns null when the element name is wrong or
 * a required part is missing or fails to convert.
 */
using System;
using System.Xml.Linq;

namespace Ralvevel.Frameworks.Relay.Models.Schemes
{
    using ComponentModel;
    using Text;

    public class SchemeItemTypeConverter : TextGenericTypeConverter<SchemeItem>
    {
        #region TextGenericTypeConverter Overrides

        protected override SchemeItem ConvertGenericFromText(string stringValue)
        {        
            // Non-empty text yields a new editable item with that Id and the default description,
            // data and width; nothing else is recovered from text.
            if(!String.IsNullOrEmpty(stringValue))
                return new SchemeItem(stringValue);
            
            return SchemeItem.Empty();
        }

        public static SchemeItem FromXml(XElement xmlValue)
        {
            if (xmlValue.Name.LocalName == "SchemeItem")
            {                
                LocalString description = null;
                var attrId = xmlValue.Attribute("Id");
                var attrDescription = xmlValue.Element("Description");

                // Description is optional, but if it is present it must convert, otherwise the
                // method returns null.
                if(attrId != null && (attrDescription == null || ConvertionHelper.TryConvert(attrDescription, out description)))
                {
                    /*System element*/
                    var xIsEditable = xmlValue.Attribute("IsEditable");
                    // ToXml writes this attribute, with value true, only for non-editable items,
                    // so a true value here selects the System path and ignores Width and Data.
                    if (xIsEditable != null && ConvertionHelper.ConvertTo<Boolean>(xIsEditable.Value))
                        return SchemeItem.System(attrId.Value, description);

                    /*User element*/
                    double width;
                    RichFormatedText data;

                    var xWidth = xmlValue.Attribute("Width");
                    var xData = xmlValue.Element("Data");
                    // Width and Data must both be present and convert; if either fails, control
                    // falls through to the null return.
                    if (xWidth != null && ConvertionHelper.TryConvert(xWidth.Value, out width) &&
                        xData != null && ConvertionHelper.TryConvert(xData, out data))
                        return new SchemeItem(attrId.Value, description, data, width);
                }
            }
            return null;
        }

        protected override string ConvertGenericToText(SchemeItem value)
        {
            if(value != null && !value.IsEmpty)
                return value.Id;
            return "";
        }

        public static XElement ToXml(SchemeItem item)
        {
            // LINQ to XML skips null content, which is how the conditional attributes and elements
            // are left out. Width is read through the property, so the clamped value is written.
            return new XElement("SchemeItem",
                                /* Common */
                                new XAttribute("Id", item.Id),
                                item.IsEditable ? null : new XAttribute("IsEditable", true.ConvertToString()),
                                /* Editable */
                                !item.IsEditable ? null : new XAttribute("Width", item.Width.ConvertToString()),
                                /* Common */
                                new XElement("Description", item.LocalDescription.ConvertToXElement()),
                                /* Editable */
                                !item.IsEditable ? null : new XElement("Data", item.Value.ConvertToXElement()));
        }

        #endregion
    }
}

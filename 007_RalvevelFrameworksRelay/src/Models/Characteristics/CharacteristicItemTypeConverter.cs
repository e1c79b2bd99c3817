/*
 * Converts a CharacteristicItem to and from an XML element named CharacteristicItem. Id,
 * IsEditable and IsMax are stored as attributes, and Description, DescriptionExtended and Items as
 * child elements. Reading requires every part except IsEditable and returns null if any part is
 * missing or cannot be converted. Each child of Items is read through
 * CharacteristicItemDataTypeConverter, and unreadable children are dropped. Writing emits
 * IsEditable only when it is false, so an absent attribute reads back as true.
 */
using System;
using System.Xml.Linq;

namespace Ralvevel.Frameworks.Relay.Models.Characteristics
{
    using Ralvevel.Frameworks.Relay.ComponentModel;
    using Models.Enums;

    /// <summary>
    /// Provides the object type for the Xml serialization.
    /// </summary>
    public class CharacteristicItemTypeConverter : XElementGenericTypeConverter<CharacteristicItem>
    {
        #region METHODS

        /// <summary>
        /// Converting from the object XML notation.
        /// </summary>
        /// <param name="xmlValue">The Xml-value.</param>
        public override CharacteristicItem ConvertGenericFromXml(XElement xmlValue)
        {
            // Any other element name gives null rather than an exception.
            if (xmlValue.Name == "CharacteristicItem")
            {
                var xId                  = xmlValue.Attribute("Id");
                var xIsEditable          = xmlValue.Attribute("IsEditable");
                var xIsMax               = xmlValue.Attribute("IsMax");
                var xDescription         = xmlValue.Element("Description");
                var xDescriptionExtended = xmlValue.Element("DescriptionExtended");
                var xItems               = xmlValue.Element("Items");

                // IsEditable is the only optional part. A missing Id, IsMax, description element
                // or Items element gives null.
                if (xId != null && xIsMax != null && xDescription != null && xDescriptionExtended != null && xItems != null)
                {
                    // The start value matters only for isEditable: when the attribute is absent,
                    // the || short-circuits and the value stays true. isMax is always overwritten
                    // through the out argument.
                    bool isEditable = true;
                    bool isMax      = true;

                    if (xIsMax.Value.TryConvert(out isMax))
                        if (xIsEditable == null || xIsEditable.Value.TryConvert(out isEditable))
                        {
                            LocalString description;
                            LocalString descriptionExtended;

                            // If either description fails to convert, the whole item is rejected.
                            if (xDescription.TryConvert(out description) && xDescriptionExtended.TryConvert(out descriptionExtended))
                            {
                                CharacteristicItemDataCollection characteristicItemCollection = new CharacteristicItemDataCollection();

                                // Children are read in document order. A child that FromXml turns
                                // into null is skipped instead of failing the item, so an item can
                                // come back with fewer formulas than were written.
                                foreach (XElement xElement in xItems.Elements())
                                {
                                    CharacteristicItemData characteristicItemData = CharacteristicItemDataTypeConverter.FromXml(xElement);
                                    if (characteristicItemData != null)
                                        characteristicItemCollection.Add(characteristicItemData);
                                }
                                // The last two arguments follow the constructor's order:
                                // isEditable, then isMax.
                                return new CharacteristicItem(xId.Value, description, descriptionExtended, characteristicItemCollection, isEditable, isMax);
                            }
                        }
                }
            }
            return null;
        }

        /// <summary>
        /// Converting to the object Xml notation.
        /// </summary>
        /// <param name="result">The source object result.</param>
        public override XElement ConvertGenericToXml(CharacteristicItem result)
        {
            // XElement ignores null content, so a true IsEditable writes no attribute. Both
            // descriptions are nested inside their own named elements, which the reader expects.
            XElement xresult = new XElement("CharacteristicItem",
                                            new XAttribute("Id", result.Id),
                                            result.IsEditable ? null : new XAttribute("IsEditable", result.IsEditable.ConvertToString()),
                                            new XAttribute("IsMax", result.IsMax.ConvertToString()),
                                            new XElement("Description", result.LocalDescription.ConvertToXElement()),
                                            new XElement("DescriptionExtended", result.LocalDescriptionExtended.ConvertToXElement()));

            XElement xitems = new XElement("Items");

            CharacteristicItemDataCollection characteristicItemCollection = result.Items;
            int count = result.Items.Count;
            // Items are written in collection order, so reading them back keeps that order.
            for (int i = 0; i < count; i++)
                xitems.Add(CharacteristicItemDataTypeConverter.ToXml(characteristicItemCollection[i]));

            xresult.Add(xitems);
            return xresult;
        }

        /// <summary>
        /// Converting to the object display notation.
        /// </summary>
        /// <param name="value">Source value.</param>
        public override DisplayString ConvertGenericToDisplayString(CharacteristicItem value) { return new DisplayString(value.Description); }

        #endregion //METHODS
    }
}

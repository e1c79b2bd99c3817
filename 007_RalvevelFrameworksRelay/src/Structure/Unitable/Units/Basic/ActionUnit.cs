/*
 * Exports, through MEF as a Node, a unit whose data is one ActionItem picked from an ActionGroup
 * limiter. The limiter keeps an empty ActionItem as its first entry: CreateLimiter seeds an item
 * and SetXml re-adds the empty one before loading, while GetXml writes only non-empty items, so
 * the placeholder survives a save and load without being stored. A localization refresh also
 * reaches every ActionItem in the limiter.
 */
using System.ComponentModel.Composition;
using System.Xml.Linq;
using Ralvevel.Frameworks.Relay.Models.Actions;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Limiters;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract;
using Ralvevel.Frameworks.Relay.Xml;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic
{
    [Export(typeof (Node))]
    public class ActionUnit :
        EnumItemBaseUnit<ActionItem>
    {
        #region Construction

        public ActionUnit()
            : this(null)
        {
        }

        /// <summary>
        /// A null description falls back to the localized action label and null data to
        /// ActionItem.Empty(), so the base always receives an item.
        /// </summary>
        public ActionUnit(string id,
                          LocalString description = null,
                          LocalString descriptionExtended = null,
                          bool isActive = true,
                          ActionItem data = null,
                          ActionItem[] items = null)
            : base(id, description ?? BaseLocalization.Unit.Action(), descriptionExtended, isActive,
                data ?? ActionItem.Empty(), items)
        {
        }

        #endregion

        #region Overrides

        public override void UpdateLocalization()
        {
            base.UpdateLocalization();
            // Limiter entries that are not ActionItem are skipped.
            foreach (var node in EnumLimiter)
            {
                var item = node as ActionItem;
                if (item != null)
                {
                    item.UpdateLocalization();
                }
            }
        }

        #endregion

        #region Xml

        public override void SetXml(XElement element, XSerializableMode mode)
        {
            // Without a Limiter element the current limiter entries are kept. With one, the list
            // is rebuilt as the empty placeholder followed by each child, converted in document
            // order. This runs before base.SetXml, so the base reads the element with the restored
            // items already in place.
            var nodeLimiter = element.Element("Limiter");
            if (nodeLimiter != null)
            {
                EnumLimiter.Clear();
                EnumLimiter.Add(ActionItem.Empty());
                foreach (var nodeData in nodeLimiter.Elements())
                {
                    EnumLimiter.Add(ActionItemTypeConverter.FromXml(nodeData));
                }
            }

            base.SetXml(element, mode);
        }


        public override XElement GetXml(XSerializableMode mode)
        {
            var element = base.GetXml(mode);
            var nodeLimiter = new XElement("Limiter");
            var length = EnumLimiter.Count;
            for (var i = 0; i < length; i++)
            {
                var data = EnumLimiter[i] as ActionItem;
                // Empty items, the leading placeholder included, are left out of the output;
                // SetXml puts the placeholder back on load.
                if (!data.IsEmpty)
                {
                    nodeLimiter.Add(ActionItemTypeConverter.ToXml(data));
                }
            }
            element.Add(nodeLimiter);
            return element;
        }

        #endregion

        #region Helper

        protected override EnumLimiter CreateLimiter(string id, LocalString description)
        {
            return new ActionGroup(id, description)
            {
                new ActionItem()
            };
        }

        #endregion
    }
}

/*
 * Holds the markup templates, one per data type, and for every value of UnitableMarkupEnum keeps a
 * list of binders. Templates are found by the full name of their data type, and a blank name finds
 * the template that has no data type. XML reading only updates templates that already exist: each
 * child element is matched by its DataType attribute, and unmatched elements are skipped. XML
 * writing emits a "Dictionary" element with one child per template, in collection order.
 */
using Ralvevel.Frameworks.Relay.Collections.ObjectModel;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Xml.Linq;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Text;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Markup
{
    /// <summary>
    /// Represents markup conditions for building a markup unit.
    /// </summary>
    public class UnitableMarkupDictionary : NotifyCollection<UnitableMarkupTemplate>
    {
        private readonly Dictionary<UnitableMarkupEnum, List<UnitableMarkupBinder>> _Binders = new Dictionary<UnitableMarkupEnum, List<UnitableMarkupBinder>>();
        public UnitableMarkupDictionary()
            : base(8)
        {
            // Every enum value gets its own list up front, so Binders can be indexed by any action
            // without checking for the key first.
            foreach (UnitableMarkupEnum action in Enum.GetValues(typeof(UnitableMarkupEnum)))
                _Binders.Add(action, new List<UnitableMarkupBinder>());
        }
        public Dictionary<UnitableMarkupEnum, List<UnitableMarkupBinder>> Binders { get { return _Binders; } }

        private UnitableMarkupTemplate GetTemplate(string dataType)
        {
            // Whitespace and empty names are treated as null, so they match a template whose
            // DataType is null.
            if (string.IsNullOrWhiteSpace(dataType)) dataType = null;
            for (int iterator = 0; iterator < Count; iterator++)
            {
                UnitableMarkupTemplate template = this[iterator];
                // Comparison uses the full type name, so types with the same short name in
                // different namespaces stay distinct.
                string type = template.DataType == null ? null : template.DataType.FullName;
                if (type == dataType)
                    return template;
            }
            return null;
        }
        #region Serialization methods
        public void SetXml(XElement element)
        {
            if (element == null) return;
            foreach (XElement el in element.Elements())
            {
                UnitableMarkupTemplate t;
                // A template is never created here, so elements whose type has no template are
                // ignored.
                t = GetTemplate(el.Attribute("DataType").Value);
                if (t != null)
                    t.SetXml(el);
            }
        }
        public XElement GetXml()
        {
            XElement element = new XElement("Dictionary");
            int count = Count;
            for (int iterator = 0; iterator < count; iterator++)
                element.Add(this[iterator].GetXml(false));
            return element;
        }
        #endregion

        /// <summary>
        /// A shared static instance bound to Node with a null second argument.
        /// </summary>
        public static UnitableMarkupTemplate EmptyTemplate = new UnitableMarkupTemplate(typeof(Node), null);
    }
}

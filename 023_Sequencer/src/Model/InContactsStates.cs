/*
 * Holds a contact-count value and an ordered list of InContactsState entries, starting from eight
 * built-in entries and a count of 12, and converts them to and from XML. LoadFromXElement checks
 * the element name, reads the optional InContactsCount attribute, and then replaces the list with
 * one entry per State child. GetXElement and SaveToFile write the same data back out, and the file
 * wraps it in a Root element. Equality compares the count and the entries in order.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using RetBase.Log;

namespace Sequencer.Model
{
    internal class InContactsStates
    {
        /// <summary>
        /// Order matters here because equality compares entries by position, not as a set.
        /// </summary>
        private List<InContactsState> _listItems;

        public uint ContacsCount { get; set; }

        /// <summary>
        /// Builds a fresh list on every read, so no two instances ever share the default entries.
        /// </summary>
        private List<InContactsState> DefaltList
        {
            get
            {
                return new List<InContactsState>()
                    {
                        new InContactsState(0x000, 0.0),
                        new InContactsState(0x001, 0.1),
                        new InContactsState(0x003, 0.2),
                        new InContactsState(0x007, 0.3),
                        new InContactsState(0x00F, 0.4),
                        new InContactsState(0x007, 0.5),
                        new InContactsState(0x001, 0.6),
                        new InContactsState(0x009, 0.7)
                    };
            }
        }

        public InContactsStates()
        {
            // 12 is the value kept when the XML lacks a parsable InContactsCount attribute.
            ContacsCount = 12;
            _listItems = new List<InContactsState>(DefaltList);
        }

        /// <summary>
        /// this() sets the defaults first. If the element is null or misnamed, the object keeps
        /// those defaults, and the constructor ignores the false result.
        /// </summary>
        public InContactsStates(XElement el)
            : this()
        {
            LoadFromXElement(el);
        }

        private bool LoadItems(XElement el)
        {
            try
            {
                // The list is cleared before reading, so the defaults are dropped even when the
                // element has no State children, which leaves an empty list. An exception while
                // building an entry leaves only the entries added before it.
                _listItems.Clear();
                var elStates = el.Elements("State");
                if (elStates == null)
                {
                    return false;
                }

                foreach (var item in elStates)
                {
                    _listItems.Add(new InContactsState(item));
                }

                return true;
            }

            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return false;
            }
        }

        public bool LoadFromXElement(XElement el)
        {
            try
            {
                // Expects the InContactsStates element itself, so a file written by SaveToFile
                // must be read from the child of its Root element.
                if (el == null || el.Name != "InContactsStates")
                {
                    return false;
                }

                uint val;

                // A missing or unparsable attribute keeps the current count. For example, "-1"
                // fails UInt32 parsing, so a fresh object stays at 12.
                var attr = el.Attribute("InContactsCount");
                if (attr != null && UInt32.TryParse(attr.Value, out val))
                    ContacsCount = val;

                // The count has already been applied at this point, so a false result from
                // LoadItems still leaves the new count in place.
                if (!LoadItems(el))
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return false;
            }
        }

        public XElement GetXElement
        {
            get
            {
                try
                {
                    // Count records the number of entries for readers of the XML. LoadFromXElement
                    // never reads it and takes every State child instead.
                    XElement el = new XElement(
                        "InContactsStates",
                        new XAttribute("InContactsCount", ContacsCount),
                        new XAttribute("Count", _listItems.Count));

                    foreach (var item in _listItems)
                    {
                        el.Add(item.GetXElement);
                    }

                    return el;

                }
                catch (Exception ex)
                {
                    // Callers get null instead of an exception, so SaveToFile would add nothing
                    // under Root in that case.
                    Logging.LogWriteException(ex);
                    return null;
                }
            }
        }

        public bool SaveToFile(string fileName)
        {
            try
            {
                XDocument xdoc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"));
                // The saved document holds Root → InContactsStates, and the declaration marks it
                // as UTF-8 and standalone.
                XElement el = new XElement("Root");
                el.Add(GetXElement);
                xdoc.Add(el);

                xdoc.Save(fileName);

                return true;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return false;
            }
        }

        #region Операторы

        /// <summary>
        /// Compares entries position by position with InContactsState.Equals. Two null lists are
        /// equal, a single null list is not, and an exception counts as unequal.
        /// </summary>
        private bool IsEqualsLists(List<InContactsState> list1, List<InContactsState> list2)
        {
            try
            {
                if (Object.ReferenceEquals(list1, null) && Object.ReferenceEquals(list2, null))
                {
                    return true;
                }
                if (Object.ReferenceEquals(list1, null) || Object.ReferenceEquals(list2, null))
                {
                    return false;
                }
                if (list1.Count != list2.Count)
                {
                    return false;
                }

                for (int i = 0; i < list1.Count; i++)
                {
                    if (!list1[i].Equals(list2[i]))
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return false;
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (!(obj is InContactsStates))
            {
                return false;
            }

            // Only the count and the entries take part, so the same entries in another order
            // compare unequal.
            if (((InContactsStates)obj).ContacsCount != this.ContacsCount)
            {
                return false;
            }

            return IsEqualsLists(((InContactsStates)obj)._listItems, this._listItems);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(InContactsStates val1, InContactsStates val2)
        {
            // Both null, or the same instance, are equal. A null left side against a non-null
            // right side is unequal. Otherwise Equals decides, and it returns false for a null
            // right side.
            if (Object.ReferenceEquals(val1, null) && Object.ReferenceEquals(val2, null) || Object.ReferenceEquals(val1, val2))
            {
                return true;
            }
            else if (Object.ReferenceEquals(val1, null))
            {
                return false;
            }

            return val1.Equals(val2);
        }

        public static bool operator !=(InContactsStates val1, InContactsStates val2)
        {
            // Mirrors ==. Two nulls are not unequal, a null left side alone is unequal, and any
            // other pair gets the negated Equals result.
            if (Object.ReferenceEquals(val1, null) && Object.ReferenceEquals(val2, null))
            {
                return false;
            }
            else if (Object.ReferenceEquals(val1, null))
            {
                return true;
            }
            return !val1.Equals(val2);
        }

        #endregion Операторы

    }
}

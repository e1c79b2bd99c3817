/*
 * Holds one text per culture, keyed by culture name, together with a separate invariant text that
 * is kept outside the dictionary and used as the fallback. Reads and writes default to the culture
 * in ProjectCulture.Current. Equality compares the invariant and every entry. Plain strings
 * convert implicitly into invariant-only values, and the XML form is delegated to
 * LocalStringTypeConverter.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Xml.Linq;
using Ralvevel.Frameworks.Relay;
using Ralvevel.Frameworks.Relay.Globalization;

namespace Ralvevel
{
    [TypeConverter(typeof(LocalStringTypeConverter))]
    public class LocalString : Dictionary<string, string>
    {
        /// <summary>
        /// The fallback returned for any culture without an entry; it may be null.
        /// </summary>
        private string Invariant;

        /// <summary>
        /// The Russian text is added under "ru-RU" only when it is not null, so Create("Open")
        /// holds just the invariant.
        /// </summary>
        public static LocalString Create(string invariant, string ru_RU = null)
        {
            LocalString result = new LocalString(invariant);
            if (ru_RU != null)
            {
                result.Add("ru-RU", ru_RU);
            }
            return result;
        }

        public LocalString()
            : base()
        {
        }

        public LocalString(string invariant)
            : base()
        {
            this.Invariant = invariant;
        }

        /// <summary>
        /// Copies every entry and the invariant; strings are immutable, so the copy is independent
        /// of the source.
        /// </summary>
        public LocalString(LocalString localString)
            : base(localString)
        {
            this.Invariant = localString.Invariant;
        }

        public bool IsEmpty()
        {
            // An empty invariant with no entries counts as empty, but a single entry makes it
            // non-empty even when that entry's text is empty.
            return string.IsNullOrEmpty(this.Invariant) && (this.Count == 0);
        }

        public void SetInvariantValue(string value)
        {
            this.Invariant = value;
        }

        public string GetInvariantValue()
        {
            return this.Invariant;
        }

        /// <summary>
        /// Overwrites or adds the entry for the current culture and never changes the invariant.
        /// </summary>
        public void SetValue(string value)
        {
            string name = ProjectCulture.Current.Name;
            if (this.ContainsKey(name))
            {
                base[name] = value;
            }
            else
            {
                base.Add(name, value);
            }
        }

        /// <summary>
        /// With the invariant "Y", an entry ru-RU = "X" and the current culture en-US, GetValue()
        /// returns "Y". GetValue("ru-RU") returns "X".
        /// </summary>
        public string GetValue(string name = null, bool createOnEmpty = false)
        {
            if (name == null)
            {
                name = ProjectCulture.Current.Name;
            }
            string result;
            if (this.TryGetValue(name, out result))
            {
                return result;
            }
            else
            {
                if (createOnEmpty)
                {
                    // Stores the fallback, which may be null, under this culture, so later reads
                    // find an entry and no longer depend on the invariant.
                    this.Add(name, this.Invariant);
                }
                return this.Invariant;
            }
        }

        /// <summary>
        /// Text for the current culture (GetValue()).
        /// </summary>
        public string Value
        {
            get { return GetValue(); }
        }

        public LocalString Copy()
        {
            return new LocalString(this);
        }

        /// <summary>
        /// Applies the format to the invariant and to every entry: format "{0}:" turns the
        /// invariant "Name" into "Name:".
        /// </summary>
        public LocalString Copy(string format)
        {
            LocalString result = new LocalString(string.Format(format, this.Invariant));
            foreach (KeyValuePair<string, string> item in this)
            {
                result.Add(item.Key, string.Format(format, item.Value));
            }
            return result;
        }

        /// <summary>
        /// A null element counts as success with a null result. With inner set, the first child
        /// node must itself be an element, such as a LocalString wrapped in an outer tag; a first
        /// node that is text fails.
        /// </summary>
        public static bool TryConvertFromXElement(XElement element, out LocalString result, bool inner = false)
        {
            if (element == null)
            {
                result = null;
                return true;
            }
            else
            {
                if (inner)
                {
                    element = element.FirstNode as XElement;
                    if (element == null)
                    {
                        result = null;
                        return false;
                    }
                }
                result = LocalStringTypeConverter.FromXmlData(element);
                // Success means the element parsed; see FromXmlData for the rejection cases.
                return (result != null);
            }
        }

        public static LocalString ConvertFromXElement(XElement element)
        {
            return LocalStringTypeConverter.FromXmlData(element);
        }

        public XElement ConvertToXElement()
        {
            return LocalStringTypeConverter.ToXmlData(this);
        }

        /// <summary>
        /// The string becomes the invariant with no culture entries, so every culture reads it
        /// back.
        /// </summary>
        public static implicit operator LocalString(string value)
        {
            return new LocalString(value);
        }

        /// <summary>
        /// Returns the current-culture text; a null LocalString throws NullReferenceException.
        /// </summary>
        public static explicit operator string(LocalString value)
        {
            return value.GetValue();
        }

        /// <summary>
        /// The order of entries does not matter. Equal counts plus every key of obj matching in
        /// this instance mean the two dictionaries hold the same keys and values.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(this, obj))
            {
                return true;
            }
            LocalString localObj = obj as LocalString;
            if ((localObj != null) && (localObj.Invariant == this.Invariant) && (localObj.Count == this.Count))
            {
                string localValue;
                foreach (KeyValuePair<string, string> item in localObj)
                {
                    if (!this.TryGetValue(item.Key, out localValue) || item.Value != localValue)
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Equal objects share their invariant and count, so their hashes agree. Because of the
            // bitwise AND, every value with no entries hashes to 0.
            return ((this.Invariant == null) ? 0 : this.Invariant.GetHashCode()) & this.Count;
        }

        public override string ToString()
        {
            return ConvertionHelper.ConvertToString(this);
        }
    }
}

/*
 * Describes one input contact with an index, enabled flag, name, title and an integer Type, and
 * maps it to and from XML. Loading and saving use the BaseItem XML helpers on an Input element
 * with an extra Type attribute. GetRetomXElement instead builds Input elements from the inputs, in
 * the given info object, that belong to one Retom. Equality compares all five fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using QuaneDor.Info;
using RetBase.Log;

namespace Sequencer.Model
{
    public class InContact : BaseItem, ISerializable
    {
        public int Type { get; set; }

        #region Functions
        /// <summary>
        /// One-based text, e.g. index 0 gives the name "1"; ContTitle puts its own prefix before
        /// the same number.
        /// </summary>
        private string ContName(int index) { return (index + 1).ToString(); }
        private string ContTitle(int index) { return "Конт." + (index + 1).ToString(); }
        #endregion
        #region Constructors
        /// <summary>
        /// Defaults to index 0 and disabled.
        /// </summary>
        public InContact() { Index = 0; Type = 0; IsEnabled = false; Name = ContName(Index); Title = ContTitle(Index); }
        public InContact(InContact val) { Index = val.Index; Type = val.Type; IsEnabled = val.IsEnabled; Name = val.Name; Title = val.Title; }
        public InContact(int index, int type = 0, bool enabled = true) { Index = index; Type = type; IsEnabled = enabled; Name = ContName(Index); Title = ContTitle(Index); }
        /// <summary>
        /// Name and Title both come from the input's Name, and Type is 0.
        /// </summary>
        public InContact(DigitalInputInfo cont, bool enabled = true) { Index = cont.Index; IsEnabled = enabled; Type = 0; Title = Name = cont.Name; }
        /// <summary>
        /// Starts from the default constructor, so a missing or unparsable Type stays 0.
        /// </summary>
        public InContact(System.Xml.Linq.XElement el) : this() { LoadFromXElement(el); }
        #endregion

        #region ISerializable Members
        /// <summary>
        /// Rejects a null or non-Input element with false before anything changes; Type is replaced
        /// only when its attribute parses as an integer.
        /// </summary>
        public bool LoadFromXElement(System.Xml.Linq.XElement el)
        {
            try
            {
                if (el == null || el.Name != "Input") { return false; }
                base.LoadFromXElement(el);
                XAttribute attr = el.Attribute("Type");
                int nVal;
                if (attr != null && Int32.TryParse(attr.Value, out nVal))
                {
                    Type = nVal;
                }
                return true;
            }
            catch (Exception ex) { Logging.LogWriteException(ex); return false; }
        }
        public System.Xml.Linq.XElement GetXElement
        {
            get
            {
                try
                {
                    XElement el = GetBaseXElement("Input");
                    el.Add(new XAttribute("Type", Type.ToString()));
                    return el;
                }
                catch (Exception ex) { Logging.LogWriteException(ex); return null; }
            }
        }
        /// <summary>
        /// Enumerates ch itself and keeps the inputs whose ParentRetom is retom, making an enabled
        /// InContact for each. Every element gets this instance's Type rather than the new
        /// contact's. The result is a List&lt;XElement&gt; typed as object; it is null when ch is
        /// null or on an exception.
        /// </summary>
        public object GetRetomXElement(QuaneDor.Info.Retom retom, DigitalInputInfo ch)
        {
            try
            {
                if (ch == null) { return null; }
                List<XElement> els = new List<XElement>();
                foreach (DigitalInputInfo chd in ch.Where(chd => chd.ParentRetom == retom))
                {
                    InContact inContact = new InContact(chd, true);
                    XElement el = inContact.GetBaseXElementForRetom("Input");
                    if (el != null)
                    {
                        el.Add(new XAttribute("Type", Type.ToString()));
                        els.Add(el);
                    }
                }
                return els;
            }
            catch (Exception ex) { Logging.LogWriteException(ex); return null; }
        }
        #endregion
        #region Equals
        /// <summary>
        /// Compares Index, Type, IsEnabled, Name and Title field by field.
        /// </summary>
        public override bool Equals(object obj)
        {
            //----- Проверка Отмены ----
            if (obj == null) { return false; }
            //----- Обработка вызова для вызова к классу, от которого наследуется -----
            if (!(obj is InContact)) { return false; }

            //----- Обработка вызова для вызова для самого класса -----
            if (((InContact)obj).Index != Index) { return false; }
            if (((InContact)obj).Type != Type) { return false; }
            if (((InContact)obj).IsEnabled != IsEnabled) { return false; }
            if (((InContact)obj).Name != Name) { return false; }
            if (((InContact)obj).Title != Title) { return false; }
            return true;
        }
        public override int GetHashCode() { return base.GetHashCode(); }
        /// <summary>
        /// Reference check first, then Equals; a null left side equals only a null right side.
        /// </summary>
        public static bool operator ==(InContact val1, InContact val2)
        {
            if ((ReferenceEquals(val1, null) && ReferenceEquals(val2, null)) || ReferenceEquals(val1, val2)) { return true; }
            if (ReferenceEquals(val1, null)) { return false; }
            return val1.Equals(val2);
        }
        public static bool operator !=(InContact val1, InContact val2)
        {
            if (ReferenceEquals(val1, null) && ReferenceEquals(val2, null)) { return false; }
            if (ReferenceEquals(val1, null)) { return true; }
            return !val1.Equals(val2);
        }
        #endregion
    }
}

/*
 * Represents one digital output contact with an index, enabled flag, names and an initial state.
 * BaseItem handles the shared attributes: OutContact adds InitState when writing an "Output"
 * element and reads it back when loading. GetRetomXElement builds driver elements for the device
 * outputs that belong to a given device, taking each one's index and name from the device and
 * InitState from this contact. Equality compares all five fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using QuaneDor.Info;
using RetBase.Log;

namespace Sequencer.Model
{
    /// <summary>
    /// Выходной контакт с начальным состоянием; сохраняется элементом "Output".
    /// Имена по умолчанию с 1: индекс 2 даёт Name "3" и Title "Конт.3".
    /// </summary>
    public class OutContact : BaseItem, ISerializable
    {
        /// <summary>
        /// Начальное состояние контакта
        /// </summary>
        public int InitState { get; set; }

        #region Functions
        protected string ContName(int index) { return (index + 1).ToString(); }
        protected string ContTitle(int index) { return "Конт." + (index + 1).ToString(); }
        #endregion
        #region Constructors
        /// <summary>
        /// Default contact: index 0, disabled, Name "1", Title "Конт.1".
        /// </summary>
        public OutContact() { Index = 0; IsEnabled = false; Name = ContName(Index); Title = ContTitle(Index); }
        public OutContact(OutContact val) { Index = val.Index; IsEnabled = val.IsEnabled; Name = val.Name; Title = val.Title; InitState = val.InitState; }
        /// <summary>
        /// Names come from the index: index 4 gives Name "5" and Title "Конт.5".
        /// </summary>
        public OutContact(int index, int initState = 0, bool enabled = true) { Index = index; IsEnabled = enabled; Name = ContName(Index); Title = ContTitle(Index); InitState = initState; }
        /// <summary>
        /// Name и Title берутся из имени выхода прибора.
        /// </summary>
        public OutContact(DigitalOutputInfo cont, bool enabled = true) { Index = cont.Index; IsEnabled = enabled; InitState = 0; Title = Name = cont.Name; }
        /// <summary>
        /// Defaults are set first, so a failed or rejected load leaves a disabled contact at index
        /// 0.
        /// </summary>
        public OutContact(XElement el) : this() { LoadFromXElement(el); }
        #endregion

        #region ISerializable Members
        /// <summary>
        /// Принимает только элементы Output. InitState сохраняется, если атрибута нет.
        /// </summary>
        public bool LoadFromXElement(XElement el)
        {
            try
            {
                if (el == null || el.Name != "Output") { return false; }
                // Common attributes are read by BaseItem before InitState.
                base.LoadFromXElement(el);
                attr = el.Attribute("InitState");
                // An InitState value that is not an integer is ignored, just like a missing one.
                if (attr != null && Int32.TryParse(attr.Value, out nVal))
                {
                    InitState = nVal;
                }
                return true;
            }
            catch (Exception ex) { Logging.LogWriteException(ex); return false; }
        }
        public virtual XElement GetXElement
        {
            get
            {
                try
                {
                    // If the base element comes back null, the Add throws and the catch returns
                    // null.
                    XElement el = GetBaseXElement("Output");
                    el.Add(new XAttribute("InitState", InitState.ToString()));
                    return el;
                }
                catch (Exception ex) { Logging.LogWriteException(ex); return null; }
            }
        }
        /// <summary>
        /// По одному элементу Output на каждый выход ch, принадлежащий retom; InitState берётся
        /// из этого контакта.
        /// </summary>
        public object GetRetomXElement(Retom retom, DigitalOutputInfo ch)
        {
            try
            {
                if (ch == null) { return null; }
                List<XElement> els = new List<XElement>();
                // Only outputs whose ParentRetom is the given device are written. The result is a
                // List<XElement>, typed as object.
                foreach (DigitalOutputInfo chd in ch.Where(chd => chd.ParentRetom == retom))
                {
                    // The temporary contact takes its index and name from the device output and
                    // the enabled flag from this contact.
                    OutContact outContact = new OutContact(chd, IsEnabled);
                    XElement el = outContact.GetBaseXElementForRetom("Output");
                    if (el != null)
                    {
                        // Every generated element gets this contact's InitState, not a per-output
                        // value.
                        el.Add(new XAttribute("InitState", InitState.ToString()));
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
        /// All five fields must match: Index, InitState, IsEnabled, Name and Title.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) { return false; }
            if (!(obj is OutContact)) { return false; }

            if (((OutContact)obj).Index != Index) { return false; }
            if (((OutContact)obj).InitState != InitState) { return false; }
            if (((OutContact)obj).IsEnabled != IsEnabled) { return false; }
            if (((OutContact)obj).Name != Name) { return false; }
            if (((OutContact)obj).Title != Title) { return false; }
            return true;
        }
        public override int GetHashCode() { return base.GetHashCode(); }
        public static bool operator ==(OutContact val1, OutContact val2)
        {
            if ((ReferenceEquals(val1, null) && ReferenceEquals(val2, null)) || ReferenceEquals(val1, val2)) { return true; }
            if (ReferenceEquals(val1, null)) { return false; }
            return val1.Equals(val2);
        }
        public static bool operator !=(OutContact val1, OutContact val2)
        {
            // Gives the same result as negating ==: two nulls are not unequal, and a null left
            // side is unequal to anything else.
            if (ReferenceEquals(val1, null) && ReferenceEquals(val2, null)) { return false; }
            if (ReferenceEquals(val1, null)) { return true; }
            return !val1.Equals(val2);
        }
        #endregion
    }
}

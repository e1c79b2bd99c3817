/*
 * Models a bank-switch condition that fires on digital input contacts, holding one entry per
 * contact and treating the enabled ones as selected. Names of contacts are resolved against the
 * virtual digital inputs of the shared Info instance held in Retom, falling back to each contact's
 * own Name when its index lies beyond that list. GetXElement saves the base switch element plus
 * every contact, while GetRetomXElement keeps only the selected contacts that map to an input
 * enabled for the given device. Loading reads the base condition, then rebuilds the contact list
 * from the nested Contacts element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using RetBase.NotifyPropertyChanged;
using RetBase.Log;
using QuaneDor.Info;
using QuaneDor.Info.Base;

namespace Sequencer.Model
{
    public class ContactSwitchCondition : BaseSwitchCondition, ISerializable
    {
        /// <summary>
        /// The base is always built with 1, and NextBankIndex is then set from the argument,
        /// together with the other defaults for a contact condition of type 1.
        /// </summary>
        public ContactSwitchCondition(int nextBankIndex = 1)
            : base(1)
        {
            Retom = QuaneDor.Info.Info.GetInfo();

            IsEnabled = true;
            Index = 0;
            Type = 1;
            Name = ConditionName(Type);
            NextBankIndex = nextBankIndex;
            NextBankIndexType = 0;
            Delay = 0;
            AllInContacts = new List<InContact>();
        }

        /// <summary>
        /// Chains to the defaulting constructor first, so anything not passed here keeps those
        /// defaults; Name is recomputed because Type may differ from 1.
        /// </summary>
        public ContactSwitchCondition(bool enabled, int index, int nextBankIndex, int type=1)
            : this(nextBankIndex)
        {
            IsEnabled = enabled;
            Index = index;
            Type = type;
            Name = ConditionName(Type);
        }

        public ContactSwitchCondition(ContactSwitchCondition val)
            : base(val)
        {
            Retom = val.Retom;
            // Each contact is rebuilt with InContact's copy constructor, so edits to the copy's
            // list entries do not reach the source's list objects.
            AllInContacts = new List<InContact>(from cont in val.AllInContacts select new InContact(cont));
        }

        /// <summary>
        /// Defaults are set first through this(1), so a failed load leaves a usable default
        /// condition rather than an empty one.
        /// </summary>
        public ContactSwitchCondition(XElement el, Info retom)
            : this(1)
        {
            Retom = retom;
            LoadFromXElement(el, retom);
        }

        public Info Retom { get; set; }

        private bool _isSelectedAllContacts;
        /// <summary>
        /// Plain field-backed flag: it is neither written by GetXElement nor compared in Equals.
        /// </summary>
        public bool IsSelectedAllContacts
        {
            get { return _isSelectedAllContacts; }
            set { _isSelectedAllContacts = value; }
        }

        public List<InContact> AllInContacts { get; set; }

        /// <summary>
        /// Builds a new list on every read, so callers may modify the result without touching
        /// AllInContacts.
        /// </summary>
        public List<InContact> SelectedInContacts
        {
            get { return new List<InContact>((from cont in AllInContacts where cont.IsEnabled select cont).ToList()); }
        }

        /// <summary>
        /// Joins the selected contact names with ";", e.g. contacts 0 and 3 enabled with two
        /// virtual inputs give "&lt;name of input 0&gt;;&lt;contact 3's own Name&gt;".
        /// SelectedInContacts is rebuilt on each access inside the loop.
        /// </summary>
        public override string SelectedInContactsString
        {
            get
            {
                string ret = string.Empty;
                for (int i = 0; i < SelectedInContacts.Count; i++)
                {
                    if (i > 0) ret += ";";
                    string name = (SelectedInContacts[i].Index < Retom.VirtualDigitalInputs.Count)
                                      ? Retom.VirtualDigitalInputs[SelectedInContacts[i].Index].Name
                                      : SelectedInContacts[i].Name;

                    ret += name;
                }
                return ret;
            }
        }

        public XElement GetXElement
        {
            get
            {
                try
                {
                    XElement xelConditionBase = GetBaseSwitchXElement;
                    if (xelConditionBase == null) return null;

                    // All contacts, enabled or not, are saved so selection state survives a round
                    // trip.
                    xelConditionBase.Add(new XElement("Contacts", new ItemsList<InContact>(AllInContacts).GetXElement("Inputs")));

                    return xelConditionBase;
                }
                catch (Exception ex)
                {
                    Logging.LogWriteException(ex);
                    return null;
                }
            }
        }

        /// <summary>
        /// Builds the device-facing element from the base condition plus a Contacts/Inputs block;
        /// it returns null when the base gives null, the device or contact list is missing, or no
        /// selected contact qualifies, so such a condition produces no output at all.
        /// </summary>
        public override XElement GetRetomXElement(Retom retom)
        {
            try
            {
                XElement xInputsRoot;
                XElement xCondition = base.GetRetomXElement(retom);

                if (xCondition == null || retom == null) return null;
                if (AllInContacts == null || AllInContacts.Count < 1) return null;
                
                XElement xContacts = new XElement("Contacts", xInputsRoot = new XElement("Inputs"));
                if (xContacts == null || xInputsRoot == null) return null;

                // Deferred query re-evaluated by each Contains call below; it keeps only inputs
                // reporting IsContainsRetomAndEnabled for this device.
                var inputs = from ch in Retom.VirtualDigitalInputs where ch.IsContainsRetomAndEnabled(retom) select ch;
                foreach (InContact input in SelectedInContacts)
                {
                    // Contacts whose index has no matching virtual input are silently dropped.
                    if (input.Index < Retom.VirtualDigitalInputs.Count)
                    {
                        DigitalInputInfo info = Retom.VirtualDigitalInputs[input.Index];
                        if (inputs.Contains(info))
                            xInputsRoot.Add(input.GetRetomXElement(retom, info));
                    }
                }

                if (!xInputsRoot.HasElements) return null;

                xCondition.Add(xContacts);

                return xCondition;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return null;
            }
        }

        /// <summary>
        /// The list is reset before any check, so a null element or a parse failure leaves
        /// AllInContacts empty rather than holding the old contacts.
        /// </summary>
        public bool LoadContactsFromXElement(XElement el, Info retom)
        {
            try
            {
                AllInContacts = new List<InContact>();
                
                if (el == null) return false;

                // Sorting needs every Index attribute; a missing or non-numeric one throws from
                // int.Parse when the foreach starts, before any contact is added, and the catch
                // returns false.
                var xInputs = from el2 in el.XPathSelectElements("Inputs/Input")
                          orderby int.Parse(el2.Attribute("Index").Value) select el2;
                if (xInputs == null) return false;
                foreach (XElement xInput in xInputs)
                {
                    InContact input = new InContact(xInput);
                    // A stored name is overwritten by the current virtual input name whenever the
                    // index is in range, keeping names in step with the input configuration.
                    if (input.Index < retom.VirtualDigitalInputs.Count)
                        input.Name = retom.VirtualDigitalInputs[input.Index].Name;

                    AllInContacts.Add(input);
                }

                return true;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return false;
            }
        }

        /// <summary>
        /// Accepts only an element named BankSwitchCondition and throws on a null one, which the
        /// catch turns into false. The contacts load result is not passed on, so true means only
        /// that the base condition was read.
        /// </summary>
        public bool LoadFromXElement(XElement el, Info retom)
        {
            try
            {
                if (el.Name != "BankSwitchCondition") return false;

                Retom = retom;
            
                LoadFromXElement(el);
                LoadContactsFromXElement(el.Element("Contacts"), retom);

                return true;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return false;
            }
        }

        /// <summary>
        /// Renames every contact whose Index matches, so duplicate indices are all updated; no
        /// match changes nothing.
        /// </summary>
        public override void ResetContactName(int index, string name)
        {
            var inputs = from ct in AllInContacts where ct.Index == index select ct;
            foreach (var input in inputs)
            {
                input.Name = name;
            }
        }
        #region Overrides of object

        /// <summary>
        /// Lists are equal only with the same count and pairwise equal items in the same order, so
        /// a reordered but otherwise identical list compares unequal.
        /// </summary>
        private bool IsEqualsLists(List<InContact> list1, List<InContact> list2)
        {
            try
            {
                if (ReferenceEquals(list1, null) && ReferenceEquals(list2, null)) return true;
                if (ReferenceEquals(list1, null) || ReferenceEquals(list2, null)) return false;

                if (list1.Count != list2.Count) return false;
                for (int i = 0; i < list1.Count; i++)
                {
                    if (!list1[i].Equals(list2[i])) return false;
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
            if (ReferenceEquals(obj, null)) return false;
            if (!(obj is ContactSwitchCondition)) return false;
            if (!base.Equals(obj)) return false;

            return IsEqualsLists(((ContactSwitchCondition) obj).AllInContacts, AllInContacts);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(ContactSwitchCondition val1, ContactSwitchCondition val2)
        {
            // Two nulls or the same reference are equal; otherwise a null left side is unequal and
            // the rest goes to Equals.
            if (ReferenceEquals(val1, null) && ReferenceEquals(val2, null) || ReferenceEquals(val1, val2)) return true;
            if (ReferenceEquals(val1, null)) return false;

            return val1.Equals(val2);
        }

        public static bool operator !=(ContactSwitchCondition val1, ContactSwitchCondition val2)
        {
            if (ReferenceEquals(val1, null) && ReferenceEquals(val2, null)) return false;
            if (ReferenceEquals(val1, null)) return true;

            return !val1.Equals(val2);
        }
        #endregion
    }
}

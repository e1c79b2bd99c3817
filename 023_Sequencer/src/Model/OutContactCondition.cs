/*
 * Models the output-contact conditions of a sequence, plus the input-contact snapshot used to
 * check them, and moves both to and from XML. InContactsState holds a 64-bit state word and a
 * time, and round-trips through a "State" element. OutContactCondition holds a condition type, a
 * delay and full lists of output and input contacts; it is filled either from an Info object's
 * virtual digital channels or from an "OutContactsCondition" element, and then takes contact names
 * from that Info by index. GetXElement writes the whole condition for storage, while
 * GetRetomXElement builds a reduced element for one Retom that keeps only contacts whose channels
 * that Retom contains and has enabled. Equality compares field by field, with a tolerance of 1e-6
 * on doubles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Globalization;
using QuaneDor.Info;
using RetBase.Log;
using System.Xml.XPath;

namespace Sequencer.Model
{
    //состояние входных контактов - нужно для формирования внутреннего события
    //когда появляется внутреннее событие - при любом изменении входных контактов
    //для его проверки нужно хранить состояние входных контактов
    internal class InContactsState : ISerializable
    {
        /// <summary>
        /// Stored in and read from the Status attribute as a decimal integer.
        /// </summary>
        public UInt64 State { get; set; }
        /// <summary>
        /// Written with the invariant culture so it parses back the same way on any system culture;
        /// on load a missing or unparsable value becomes 0.
        /// </summary>
        public double Time { get; set; }

        public InContactsState()
        {
            State = 0UL;
            Time = 0.0f;
        }
        public InContactsState(UInt64 state, double time)
        {
            State = state;
            Time = time;
        }
        public InContactsState(InContactsState val)
        {
            State = val.State;
            Time = val.Time;
        }
        /// <summary>
        /// Chains to the parameterless constructor so both fields start at zero; if loading fails,
        /// the object silently keeps whatever values were set before the failure.
        /// </summary>
        public InContactsState(XElement el) : this()
        {
            LoadFromXElement(el);
        }
        public bool LoadFromXElement(XElement el)
        {
            try
            {
                // Only an element named "State" is accepted; for anything else the method returns
                // false and leaves State and Time untouched.
                if (el == null || el.Name != "State")
                    return false;

                UInt64 currVal;
                double dCurrVal;

                XAttribute attr = el.Attribute("Status");
                // A missing or unparsable Status keeps the previous State, unlike Time below,
                // which falls back to 0; for example Status="abc" with no Time leaves State as it
                // was and sets Time to 0.
                if (attr != null && UInt64.TryParse(attr.Value, out currVal))
                    State = currVal;

                attr = el.Attribute("Time");
                // NumberStyles.Any with the invariant culture means "1.5" reads as 1.5 on any
                // machine, and "1,000.5" is accepted as 1000.5.
                Time = (attr != null && double.TryParse(attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out dCurrVal)) ? dCurrVal : 0.0f;

                return true;
            }
            catch (Exception exc)
            {
                Logging.LogWriteException(exc);
                return false;
            }
        }
        public XElement GetXElement
        {
            get
            {
                try
                {
                    // The Type attribute is written as "0" on every call, and LoadFromXElement
                    // never reads it back.
                    return new XElement("State",
                                            new XAttribute("Status", State),
                                            new XAttribute("Time", Time.ToString(CultureInfo.InvariantCulture)),
                                            new XAttribute("Type", "0")
                                    );
                }
                catch (Exception exc)
                {
                    Logging.LogWriteException(exc);
                    return null;
                }
            }
        }
        public XElement GetRetomXElement
        {
            get
            {
                // Yields the same element as GetXElement; this type has no separate device form.
                return GetXElement;
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (!(obj is InContactsState))
                return false;

            if (((InContactsState)obj).State != this.State)
                return false;

            // Times within 1e-6 of each other count as equal: 0.1 and 0.1000005 match, while 0.1
            // and 0.100002 do not.
            if (Math.Abs(((InContactsState)obj).Time - this.Time) > 0.000001)
                return false;

            return true;
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        public static bool operator ==(InContactsState val1, InContactsState val2)
        {
            // Both null or the same reference gives true; a null left side against a non-null
            // right gives false; otherwise Equals decides, and it returns false for a null right
            // side.
            if ((object.ReferenceEquals(val1, null) && object.ReferenceEquals(val2, null)) || object.ReferenceEquals(val1, val2))
                return true;

            if (object.ReferenceEquals(val1, null))
                return false;

            return val1.Equals(val2);
        }
        public static bool operator !=(InContactsState val1, InContactsState val2)
        {
            return !(val1 == val2);
        }
    }

    //выходные контакты - условия + задержки
    public class OutContactCondition : BaseItem, ISerializable
    {
        /// <summary>
        /// Backing field for SelectedInContactIndex; this class only stores and returns it.
        /// </summary>
        private int _selectedInContactIndex = 0;

        /// <summary>
        /// Supplies the virtual digital input and output channel lists used to name contacts on
        /// load and to pick channels when building the device element.
        /// </summary>
        public Info Retom { get; set; }
        /// <summary>
        /// Holds an emOutContConditionType value as an int; it sets the display name and decides
        /// whether GetRetomXElement adds an input block.
        /// </summary>
        public int Type { get; set; }
        /// <summary>
        /// Defaults to 0 in most constructors but to 0.100 when built from an Info; comparisons
        /// allow a difference of up to 1e-6.
        /// </summary>
        public double Delay { get; set; }
        public List<OutContact> AllOutContacts { get; set; }
        public List<InContact> AllInContacts { get; set; }

        /// <summary>
        /// Any value outside the listed cases yields an empty string, so Name and Title end up
        /// empty for an unknown type.
        /// </summary>
        protected string ConditionName(int type)
        {
            switch ((emOutContConditionType)type)
            {
                case emOutContConditionType.FromStartProcess:
                    return "От начала процесса";
                case emOutContConditionType.FromStartBank:
                    return "Начало банка";
                case emOutContConditionType.FromOrInContacts:
                    return "Входные контакты `ИЛИ`";
                case emOutContConditionType.FromAndInContacts:
                    return "Входные контакты `И`";
                case emOutContConditionType.Comtrade:
                    return "Comtrade";
                default:
                    return string.Empty;
            }
        }

        public List<InContact> SelectedInContacts
        {
            get
            {
                // Builds a new list on each call, so adding to or removing from the result does
                // not change AllInContacts, although the contact objects are shared.
                return new List<InContact>(AllInContacts.Where(cont => cont.IsEnabled).ToList());
            }
        }
        public List<OutContact> SelectedOutContacts
        {
            get
            {
                // Same filtering as SelectedInContacts: it returns a fresh list holding only the
                // enabled output contacts.
                return new List<OutContact>(AllOutContacts.Where(cont => cont.IsEnabled).ToList());
            }
        }

        public OutContactCondition()
        {
            // Takes the Info from Info.GetInfo(), but the contact lists start empty here rather
            // than being filled from its channels.
            Retom = Info.GetInfo();
            IsEnabled = true;
            Index = 0;
            Type = (int)emOutContConditionType.FromStartProcess;
            Delay = 0.0f;
            Name = Title = ConditionName(Type);
            AllOutContacts = new List<OutContact>();
            AllInContacts = new List<InContact>();            
        }
        public OutContactCondition(int index, int type = (int)emOutContConditionType.FromStartProcess, bool enabled = true) : this()
        {
            IsEnabled = enabled;
            Index = index;
            Type = type;
            Name = Title = ConditionName(Type);
            AllOutContacts = new List<OutContact>();
            AllInContacts = new List<InContact>();
        }
        public OutContactCondition(OutContactCondition val)
        {
            Retom = val.Retom;
            IsEnabled = val.IsEnabled;
            Index = val.Index;
            Type = val.Type;
            Name = val.Name;
            Title = val.Name;
            Delay = val.Delay;
            // Contacts are deep-copied through their copy constructors, so edits to the copy's
            // contacts do not reach the source, while Retom stays a shared reference;
            // SelectedInContactIndex is not copied and starts at 0.
            AllOutContacts = new List<OutContact>(val.AllOutContacts.Select(cont => new OutContact(cont)));
            AllInContacts = new List<InContact>(val.AllInContacts.Select(cont => new InContact(cont)));                        
        }
        public OutContactCondition(Info retom, int index = 0)
        {                      
            // Builds one contact per virtual channel in the Info's own order, each created with
            // false, so contact positions line up with channel indexes.
            Retom = retom;
            IsEnabled = true;
            Index = index;
            Type = (int)emOutContConditionType.FromStartProcess;            
            Name = Title = ConditionName(Type);
            Delay = 0.100;

            AllOutContacts = new List<OutContact>();
            //заполнение контактами из объекта Retom
            foreach(var ch in retom.VirtualDigitalOutputs)
            {
                AllOutContacts.Add(new OutContact(ch, false));
            }
            AllInContacts = new List<InContact>();
            //заполнение контактами из объекта Retom
            foreach (var ch in retom.VirtualDigitalInputs)
            {
                AllInContacts.Add(new InContact(ch, false));
            }
        }
        //чтение из файла
        public OutContactCondition(XElement el, Info retom)
            : this()
        {
            // Defaults from the parameterless constructor remain in place for any field the
            // element lacks or when loading fails.
            LoadFromXElement(el, retom);
        }
        public OutContactCondition(ComtradeBinaryValues comtVals, int index)
        {
            this.IsEnabled = true;
            this.Index = index;
            // The contact lists are not taken from comtVals here; Type is fixed to Comtrade and
            // Delay to 0.
            Type = (int)emOutContConditionType.Comtrade;
            Name = Title = ConditionName(Type);
            Delay = 0.0f;
            AllOutContacts = new List<OutContact>();
            foreach(var ch in comtVals.Channels)
            {
            }
        }

        #region Управление инднексом найденного входного контакта
        public int SelectedInContactIndex
        {
            get
            {
                return _selectedInContactIndex;
            }
            set
            {
                _selectedInContactIndex = value;
            }
        }
        #endregion

        #region Работа с выходными контактами из xml/retom/comtrade - чтение или запись
        public bool LoadOutContactsFromXElement(XElement el, Info retom)
        {
            try
            {
                // The list is replaced before any check, so a null element or a failure leaves an
                // empty collection rather than the old contacts.
                AllOutContacts = new List<OutContact>(); //пустая коллекция
                if (el == null)
                    return false;

                // OrderBy reads every Index key before yielding, so a missing or non-numeric Index
                // throws before any contact is added; the catch below then logs it and leaves the
                // list empty.
                var outs = el.Elements("Output").OrderBy(el2 => int.Parse(el2.Attribute("Index").Value));                
                if (outs == null)
                    return false;
                foreach (XElement elCont in outs)
                {
                    var new_output = new OutContact(elCont);
                    // A contact whose index falls inside the Info's channel list takes that
                    // channel's name; for example, with 8 outputs, indexes 0 to 7 are renamed and
                    // index 9 keeps the name read from XML.
                    if (new_output.Index < retom.VirtualDigitalOutputs.Count)
                        new_output.Name = retom.VirtualDigitalOutputs[new_output.Index].Name;
                    AllOutContacts.Add(new_output);
                }
                return true;
            }
            catch (Exception exc)
            {
                Logging.LogWriteException(exc);
                return false;
            }
        }
        public bool LoadInContactsFromXElement(XElement el, Info retom)
        {
            try
            {
                AllInContacts = new List<InContact>(); //пустая коллекция
                if (el == null)
                    return false;

                // Follows the same rules as the output loader: entries are sorted by Index, the
                // list is empty on failure, and names are taken from the matching virtual input
                // when the index is in range.
                var ins = el.Elements("Input").OrderBy(el2 => int.Parse(el2.Attribute("Index").Value));
                
                if (ins == null)
                    return false;
                foreach (XElement elCont in ins)
                {
                    var new_input = new InContact(elCont);
                    if (new_input.Index < retom.VirtualDigitalInputs.Count)
                        new_input.Name = retom.VirtualDigitalInputs[new_input.Index].Name;
                    AllInContacts.Add(new_input);
                }

                return true;
            }
            catch (Exception exc)
            {
                Logging.LogWriteException(exc);
                return false;
            }
        }
        #endregion

        //универсальное чтение
        public bool LoadFromXElement(XElement el, Info retom)
        {
            try
            {
                               
                // The root must be named "OutContactsCondition"; any other element returns false
                // before Retom or any other field changes.
                if (el == null || el.Name != "OutContactsCondition")
                    return false;

                Retom = retom;
                // Shared BaseItem attributes are read first, then the type-specific ones.
                base.LoadFromXElement(el);
                int nVal;

                var attr = el.Attribute("Type");
                // A missing Type keeps the current value, while a missing Delay resets to 0.
                if (attr != null && int.TryParse(attr.Value, out nVal))
                    Type = nVal;

                double dVal;
                attr = el.Attribute("Delay");
                Delay = (attr != null && double.TryParse(attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out dVal)) ? dVal : 0.0f;

                // The results of both list loads are ignored, so a file without a Contacts/Outputs
                // path still returns true with an empty output list.
                LoadOutContactsFromXElement(el.XPathSelectElement("Contacts/Outputs"), retom);
                LoadInContactsFromXElement(el.XPathSelectElement("Contacts/Inputs"), retom);

                return true;
            }
            catch (Exception exc)
            {
                Logging.LogWriteException(exc);
                return false;
            }
        }
        //возврат
        public XElement GetXElement
        {
            get
            {
                try
                {
                    XElement xel = GetBaseXElement("OutContactsCondition");
                    if (xel == null)
                        return null;

                    xel.Add(new XAttribute("Type", Type.ToString()));
                    // Delay is written with the invariant culture so LoadFromXElement parses it
                    // back the same way.
                    xel.Add(new XAttribute("Delay", Delay.ToString(CultureInfo.InvariantCulture)));

                    // Contacts holds Inputs and then Outputs, matching the Contacts/Inputs and
                    // Contacts/Outputs paths read on load; both are written from the full lists,
                    // disabled contacts included.
                    XElement ContsEl = new XElement("Contacts");
                    if (ContsEl != null)
                    {
                        //входные                        
                        ContsEl.Add(new ItemsList<InContact>(this.AllInContacts).GetXElement("Inputs"));
                        ContsEl.Add(new ItemsList<OutContact>(this.AllOutContacts).GetXElement("Outputs"));
                    }
                    xel.Add(ContsEl);
                    
                    return xel;
                }
                catch (Exception exc)
                {
                    Logging.LogWriteException(exc);
                    return null;
                }
            }
        }
  
        private XElement GetInputsXElementForRetom(Retom retom)
        {
            try
            {
                // With no input contacts the method returns null, and GetRetomXElement then
                // returns null for the two input-based condition types.
                if (AllInContacts == null || AllInContacts.Count < 1)
                    return null;

                XElement inputEl = new XElement("Inputs");
                if (inputEl == null || retom == null)
                    return null;

                // Keeps the Info channels that the given retom contains and has enabled, then
                // emits only the contacts whose index maps to one of them; for example, with 8
                // virtual inputs and only channels 0 to 3 in this retom, contacts 4 to 7 are
                // skipped.
                List<DigitalInputInfo> chInputs = Retom.VirtualDigitalInputs.Where(ch => ch.IsContainsRetomAndEnabled(retom)).ToList();
                foreach(InContact cont in AllInContacts)
                {
                    if (cont.Index < Retom.VirtualDigitalInputs.Count)
                    {
                        DigitalInputInfo valCh = Retom.VirtualDigitalInputs[cont.Index];                        
                        if (chInputs.Contains(valCh))
                            inputEl.Add(cont.GetRetomXElement(retom, valCh));
                    }
                }
                // Returns null rather than an empty Inputs element when no contact matched.
                if (!inputEl.HasElements)
                    return null;

                return inputEl;
            }
            catch (Exception exc)
            {
                Logging.LogWriteException(exc);
                return null;
            }
        }
        private XElement GetOutputsXElementForRetom(Retom retom)
        {
            try
            {                
                // Unlike the input builder, there is no early check for an empty list; no contacts
                // simply means no children, which gives null below.
                XElement outEl = new XElement("Outputs");
                if (outEl == null || retom == null)
                    return null;

                List<DigitalOutputInfo> chOutputs = Retom.VirtualDigitalOutputs.Where(ch => ch.IsContainsRetomAndEnabled(retom)).ToList();
                foreach (OutContact cont in AllOutContacts)
                {
                    if (cont.Index < Retom.VirtualDigitalOutputs.Count)
                    {
                        DigitalOutputInfo valCh = Retom.VirtualDigitalOutputs[cont.Index];
                        if (chOutputs.Contains(valCh))
                            outEl.Add(cont.GetRetomXElement(retom, valCh));
                    }
                }
                if (!outEl.HasElements)
                    return null;

                return outEl;
            }
            catch (Exception exc)
            {
                Logging.LogWriteException(exc);
                return null;
            }
        }

        //формирование контакта для обращения к драйверу
        public XElement GetRetomXElement(Retom retom)
        {
            try
            {
                // Outputs are required for every type; inputs are required only for the OR and AND
                // input-contact types, and a null from either step makes the whole result null.
                XElement xel = GetBaseXElementForRetom("OutContactsCondition");
                if (xel == null || retom == null)
                    return null;

                //контакты
                XElement inputsEl = null;
                XElement outputsEl = GetOutputsXElementForRetom(retom);
                if (outputsEl == null)
                    return null;
                //если условие - входные контакты - вставляется блок
                if (Type == (int)emOutContConditionType.FromOrInContacts || Type == (int)emOutContConditionType.FromAndInContacts)
                {
                   inputsEl = GetInputsXElementForRetom(retom);
                   if (inputsEl == null)
                       return null;
                }

                xel.Add(new XAttribute("Type", Type.ToString()));
                xel.Add(new XAttribute("Delay", Delay.ToString()));  //выдает секунды
                // XElement skips null content, so for types other than the two input-based ones,
                // Contacts holds only the Outputs element.
                xel.Add(new XElement("Contacts", inputsEl, outputsEl));

                return xel;
            }
            catch (Exception exc)
            {
                Logging.LogWriteException(exc);
                return null;
            }
        }

        /// <summary>
        /// Comparison is by position, so the same contacts in a different order count as unequal;
        /// two null lists count as equal.
        /// </summary>
        private bool IsEqualsLists(List<InContact> list1, List<InContact> list2)
        {
            try
            {
                if (object.ReferenceEquals(list1, null) && object.ReferenceEquals(list2, null))
                    return true;

                if (object.ReferenceEquals(list1, null) || object.ReferenceEquals(list2, null))
                    return false;

                if (list1.Count != list2.Count)
                    return false;

                for (int i = 0; i < list1.Count; i++)
                {
                    if (!list1[i].Equals(list2[i]))
                        return false;
                }

                return true;
            }
            catch (Exception exc)
            {
                Logging.LogWriteException(exc);
                return false;
            }
        }
        /// <summary>
        /// Same positional comparison as the input overload, applied to output contacts.
        /// </summary>
        private bool IsEqualsLists(List<OutContact> list1, List<OutContact> list2)
        {
            try
            {
                if (object.ReferenceEquals(list1, null) && object.ReferenceEquals(list2, null))
                    return true;

                if (object.ReferenceEquals(list1, null) || object.ReferenceEquals(list2, null))
                    return false;

                if (list1.Count != list2.Count)
                    return false;

                for (int i = 0; i < list1.Count; i++)
                {
                    if (!list1[i].Equals(list2[i]))
                        return false;
                }

                return true;
            }
            catch (Exception exc)
            {
                Logging.LogWriteException(exc);
                return false;
            }
        }

        /// <summary>
        /// Compares the flag, index, type, name, title, delay within 1e-6 and both contact lists;
        /// Retom and SelectedInContactIndex take no part.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (!(obj is OutContactCondition))
                return false;

            if (((OutContactCondition)obj).IsEnabled != this.IsEnabled)
                return false;

            if (((OutContactCondition)obj).Index != this.Index)
                return false;

            if (((OutContactCondition)obj).Type != this.Type)
                return false;

            if (((OutContactCondition)obj).Name != this.Name)
                return false;

            if (((OutContactCondition)obj).Title != this.Title)
                return false;

            if (Math.Abs(((OutContactCondition)obj).Delay - this.Delay) > 0.000001)
                return false;

            if (!IsEqualsLists(((OutContactCondition)obj).AllInContacts, this.AllInContacts))
                return false;

            if (!IsEqualsLists(((OutContactCondition)obj).AllOutContacts, this.AllOutContacts))
                return false;

            return true;
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        public static bool operator ==(OutContactCondition val1, OutContactCondition val2)       
        {
            // Same null and reference handling as the InContactsState operator: equal references
            // or both null give true, and a null left side otherwise gives false.
            if ((object.ReferenceEquals(val1, null) && object.ReferenceEquals(val2, null)) || object.ReferenceEquals(val1, val2))
                return true;

            if (object.ReferenceEquals(val1, null))
                return false;

            return val1.Equals(val2);
        }
        public static bool operator !=(OutContactCondition val1, OutContactCondition val2)
        {
            return !(val1 == val2);
        }
    }
}

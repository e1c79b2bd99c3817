/*
 * Groups the conditions that switch away from a bank: one TimeSwitchCondition, one
 * UserSwitchCondition and a list of ContactSwitchCondition items, plus a flag that turns
 * contact-based switching on or off. The data goes to XML in two ways. GetXElement stores every
 * condition along with the display flags, while GetRetomXElement writes only the conditions chosen
 * by EnabledConditions, numbering them and, outside advanced mode, pointing them at the next bank.
 * LoadFromXElement reverses GetXElement by sorting children on their Type attribute. Copying,
 * equality and NextBankIndexes all walk the same three parts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using QuaneDor.Info;
using RetBase.Log;

namespace Sequencer.Model
{
    public class SwitchConditions
    {

        /// <summary>
        /// Handed to the contact conditions created in AddContactMaskConditions and replaced by
        /// LoadFromXElement. The copy constructor shares this reference rather than copying it, and
        /// equality ignores it.
        /// </summary>
        public QuaneDor.Info.Info Retom { get; set; }

        //Состояние ListBox (для сохранения данных между переделками)  
        public bool IsExpanded { get; set; }

        /// <summary>
        /// Контакты выключены по-умолчанию, поэтому их по-умолчанию не добавляем, нажатие происходит только при условии их включения
        /// </summary>
        public bool IsEnabledSwitchFromContacts { get; set; }

        public TimeSwitchCondition TimeSwitchCondition { get; set; }

        public UserSwitchCondition UserSwitchCondition { get; set; }

        /// <summary>
        /// Условия переключений от входных дискретных сигналов
        /// </summary>
        public List<ContactSwitchCondition> ContactConditions { get; set; }

        /// <summary>
        /// The time and user conditions both receive nextBankIndex unchanged. The optional contact
        /// conditions take it and the following value. For example, 5 gives 5 to the time and user
        /// conditions, then 5 and 6 as the third argument of the two contact conditions. The
        /// increments stay inside this constructor, because the caller passes the value in by
        /// value.
        /// </summary>
        public SwitchConditions(QuaneDor.Info.Info retom, int nextBankIndex, bool addContactMaskConditions = false)
        {
            Retom = retom;
            IsExpanded = true;
            // Contact switching starts enabled even though the contact list stays empty unless
            // addContactMaskConditions is set.
            IsEnabledSwitchFromContacts = true;

            TimeSwitchCondition = new TimeSwitchCondition(nextBankIndex);
            UserSwitchCondition = new UserSwitchCondition(false, 1, nextBankIndex);

            ContactConditions = new List<ContactSwitchCondition>();
            if (addContactMaskConditions)
            {
                AddContactMaskConditions(ref nextBankIndex);
            }
        }

        /// <summary>
        /// Deep-copies each condition through its copy constructor, so editing the copy leaves the
        /// source's conditions untouched. Retom is the same reference in both objects.
        /// </summary>
        public SwitchConditions(SwitchConditions val)
        {
            Retom = val.Retom;
            IsExpanded = val.IsExpanded;
            IsEnabledSwitchFromContacts = val.IsEnabledSwitchFromContacts;


            TimeSwitchCondition = new TimeSwitchCondition(val.TimeSwitchCondition);
            UserSwitchCondition = new UserSwitchCondition(val.UserSwitchCondition);

            ContactConditions = new List<ContactSwitchCondition>(val.ContactConditions.Select(cond => new ContactSwitchCondition(cond)));

        }

        public bool IsEnabledUserCondition
        {
            get
            {
                return UserSwitchCondition.IsEnabled;
            }
        }

        /// <summary>
        /// Clears only the contact list; the time and user conditions and
        /// IsEnabledSwitchFromContacts stay as they are.
        /// </summary>
        public void DeleteContactConditions()
        {
            ContactConditions.Clear();
        }

        /// <summary>
        /// Добавление условий срабатывания по 3-м входным дискр. сигналам в группу сигналов
        /// </summary>
        /// <param name="nextBankIndex"></param>
        private void AddContactMaskConditions(ref int nextBankIndex)
        {
            // Builds two conditions over three inputs each, inputs 0–2 in the first and 3–5 in the
            // second. Each condition takes the current nextBankIndex and then advances it by one.
            ContactSwitchCondition cond;
            cond = new ContactSwitchCondition(true, 1, nextBankIndex++, 1) { Retom = Retom };
            for (int i = 0; i < 3; i++)
            {
                cond.AllInContacts.Add(new InContact(i, 0, true));
            }
            ContactConditions.Add(cond);

            cond = new ContactSwitchCondition(true, 2, nextBankIndex++, 2) { Retom = Retom };
            for (int i = 3; i < 6; i++)
            {
                cond.AllInContacts.Add(new InContact(i, 0, true));
            }
            ContactConditions.Add(cond);
        }


        public XElement GetXElement
        {
            get
            {
                try
                {
                    // ItemsList may return null, in which case an empty element is used so the
                    // time and user conditions are still written.
                    XElement el = new ItemsList<ContactSwitchCondition>(ContactConditions).GetXElement("BankSwitchConditions");
                    if (el == null)
                    {
                        el = new XElement("BankSwitchConditions");
                    }
                    // AddFirst prepends, so adding user and then time leaves the order time, user,
                    // then the contact conditions.
                    el.AddFirst(UserSwitchCondition.GetXElement);
                    el.AddFirst(TimeSwitchCondition.GetXElement);

                    if (el != null)
                    {
                        // Both flags are stored here for reloading. GetRetomXElement writes only
                        // BankSwitchFromContacts.
                        el.Add(new XAttribute("IsExpanded", IsExpanded));
                        el.Add(new XAttribute("BankSwitchFromContacts", IsEnabledSwitchFromContacts));
                    }

                    return el;
                }
                catch (Exception ex)
                {
                    Logging.LogWriteException(ex);
                    return null;
                }
            }
        }

        /// <summary>
        /// For a bank condition with the user condition enabled, that condition alone is returned.
        /// Otherwise the time condition (bank conditions only) comes first, followed by each
        /// enabled contact condition in list order, but only while contact switching is on. For
        /// example, isBankCondition false with contact switching off gives an empty list.
        /// </summary>
        public List<BaseSwitchCondition> EnabledConditions(bool isBankCondition = true)
        {
            if (isBankCondition && UserSwitchCondition.IsEnabled)
            {
                return new List<BaseSwitchCondition> { UserSwitchCondition };
            }
            var list = new List<BaseSwitchCondition>();
            if (isBankCondition)
            {
                list.Add(TimeSwitchCondition);
            }
            if (!IsEnabledSwitchFromContacts)
            {
                return list;
            }

            foreach (var item in ContactConditions.Where(cond => cond.IsEnabled))
            {

                list.Add(item);
            }

            return list;
        }

        public XElement GetRetomXElement(QuaneDor.Info.Retom retom, int bankIndex, bool isAdvancedMode = false, bool isBankCondition = true)
        {
            try
            {

                //Индекс пользовательского условия в списке всех активных условий  
                int index = 0;
                // An empty selection makes the method return null instead of an element holding no
                // conditions.
                var baseConditions = EnabledConditions(isBankCondition);

                if (baseConditions.Count < 1)
                {
                    return null;
                }

                XElement el = new XElement("BankSwitchConditions");
                if (el == null)
                {
                    return null;
                }


                foreach (var condition in baseConditions)
                {
                    // This changes the condition objects themselves: Index is renumbered from 0 in
                    // selection order and stays set after the call, as does NextBankIndexForRetom
                    // below.
                    condition.Index = index++;

                    if (!isAdvancedMode)
                    {
                        // Outside advanced mode, every written condition targets the following
                        // bank; for example, bankIndex 3 gives 4. In advanced mode,
                        // NextBankIndexForRetom keeps whatever value it already holds.
                        condition.NextBankIndexForRetom = bankIndex + 1;
                    }
                    el.Add(condition.GetRetomXElement(retom));
                }

                if (el != null)
                {
                    el.Add(new XAttribute("BankSwitchFromContacts", IsEnabledSwitchFromContacts));
                }

                return el;
            }
            catch(Exception ex)
            {
                Logging.LogWriteException(ex);
                return null;
            }
        }




        /// <summary>
        /// Lists time, then user, then every contact condition including disabled ones. The list
        /// therefore always has at least two entries and may hold duplicates.
        /// </summary>
        public List<int> NextBankIndexes
        {
            get
            {
                var list = new List<int>();
                list.Add(TimeSwitchCondition.NextBankIndex);
                list.Add(UserSwitchCondition.NextBankIndex);
                list.AddRange(ContactConditions.Select( cond => cond.NextBankIndex));
                return list;
            }
        }



        private bool LoadConditions(XElement el, QuaneDor.Info.Info retom)
        {
            try
            {
                // Contact conditions are cleared before the null check, so even a failed load
                // empties them. The time and user conditions are replaced only when a matching
                // child appears; otherwise they keep their previous objects.
                ContactConditions.Clear();

                if (el == null)
                {
                    return false;
                }

                var elCounters = el.Elements("BankSwitchCondition");
                if (elCounters == null)
                {
                    return false;
                }

                foreach (var item in elCounters)
                {
                    var typeAttribute = item.Attribute("Type");
                    if (typeAttribute != null)
                    {
                        int val;
                        // Children with no Type attribute, or a non-integer Type, are skipped. Any
                        // integer other than the time and user values is read as a contact
                        // condition.
                        if(int.TryParse(typeAttribute.Value, out val))
                        {
                            switch ((emBankSwitchContidionType)val)
                            {
                                case emBankSwitchContidionType.Time:
                                    {
                                        TimeSwitchCondition = new TimeSwitchCondition(item);
                                        break;
                                    }
                                case emBankSwitchContidionType.User:
                                    {
                                        UserSwitchCondition = new UserSwitchCondition(item);
                                        break;
                                    }
                                default:
                                    {
                                        ContactConditions.Add(new ContactSwitchCondition(item, retom));
                                        break;
                                    }

                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // An exception keeps the contact conditions read before it and any time or user
                // condition already replaced.
                Logging.LogWriteException(ex);
                return false;
            }
        }

        public bool LoadFromXElement(XElement el, QuaneDor.Info.Info retom)
        {
            // Retom is set before validation, so even a rejected element changes it.
            Retom = retom;
            try
            {
                if (el == null || el.Name != "BankSwitchConditions")
                {
                    return false;
                }

                bool result;

                XAttribute attr = el.Attribute("IsExpanded");
                // A missing or unparsable value defaults to true. For example, "False" gives
                // false, while "no" fails Boolean parsing and gives true.
                IsExpanded = attr == null || !Boolean.TryParse(attr.Value, out result) || result;

                attr = el.Attribute("BankSwitchFromContacts");
                IsEnabledSwitchFromContacts = attr == null || !Boolean.TryParse(attr.Value, out result) || result;

                return LoadConditions(el, retom);

            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return false;
            }
        }

        #region Операторы

        /// <summary>
        /// Compares by position with ContactSwitchCondition.Equals. Two null lists are equal, a
        /// single null list is not, and an exception counts as unequal.
        /// </summary>
        private bool IsEqualsLists(List<ContactSwitchCondition> list1, List<ContactSwitchCondition> list2)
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

            if (!(obj is SwitchConditions))
            {
                return false;
            }

            // IsExpanded takes part in equality, so two sets that differ only in this display
            // state compare unequal.
            if (((SwitchConditions)obj).IsExpanded != this.IsExpanded)
            {
                return false;
            }

            if (((SwitchConditions)obj).IsEnabledSwitchFromContacts != this.IsEnabledSwitchFromContacts)
            {
                return false;
            }

            // The time and user conditions are compared through their own type's != before the
            // contact lists are checked in order.
            if (((SwitchConditions)obj).TimeSwitchCondition != TimeSwitchCondition)
            {
                return false;
            }

            if (((SwitchConditions)obj).UserSwitchCondition != this.UserSwitchCondition)
            {
                return false;
            }

            return IsEqualsLists(((SwitchConditions)obj).ContactConditions, this.ContactConditions);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(SwitchConditions val1, SwitchConditions val2)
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

        public static bool operator !=(SwitchConditions val1, SwitchConditions val2)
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

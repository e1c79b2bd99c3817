/*
 * Defines when output contacts switch: a condition Type from emOutContConditionType, the on and
 * off times TOn and TOff, and the lists of output and input contacts involved. It loads from an
 * "OutContactsCondition" element whose contacts sit under Contacts/Outputs and Contacts/Inputs,
 * building each contact through its own XElement constructor. Saving writes the same layout back
 * by wrapping each list in an ItemsList and asking it for its element. The enabled-contact
 * properties return filtered copies of the lists.
 */
using QuaneDor.Sequencer.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

namespace QuaneDor.Sequencer.Model
{
    public class OutContactCondition : BaseItem, IItem
    {
        #region Классические свойства
        /// <summary>
        /// Тип выходного контакта
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// Время включения
        /// </summary>
        public double TOn { get; set; }

        /// <summary>
        /// Время выключения
        /// </summary>
        public double TOff { get; set; }

        /// <summary>
        /// выходные контакты
        /// </summary>
        public List<OutContact> ListOutContacts { get; set; }

        /// <summary>
        /// Входные контакты
        /// </summary>
        public List<InContact> ListInContacts { get; set; }
        #endregion

        #region Свойства Helper

        /// <summary>
        /// Maps a condition type to the label used for both Name and Title; any value outside the
        /// four cases gives an empty string.
        /// </summary>
        private string ConditionName(int type)
        {
            switch(type)
            {
                case (int)emOutContConditionType.FromStartProcess: 	return "От начала процесса";
                case (int)emOutContConditionType.FromStartBank:		return "Начало банка";
                case (int)emOutContConditionType.FromOrInContacts:	return "Входные контакты `ИЛИ`";
                case (int)emOutContConditionType.FromAndInContacts:	return "Входные контакты `И`";
                default:											return String.Empty;
            }
        }

        #endregion

        #region Конструкторы и функции

        public OutContactCondition()
        { 
            //Присваиваем значения по умолчанию
            IsEnabled = true;
            Index = 0;
            // Defaults are type 1, switch-on at 0.1 and switch-off at 0.9, enabled, with empty
            // contact lists.
            Type = 1;
            TOn = 0.1;
            TOff = 0.9;
            Name = Title = ConditionName(Type);

            ListOutContacts = new List<OutContact>();
            ListInContacts = new List<InContact>();
        }

        /// <summary>
        /// Конструктор со значенями
        /// </summary>
        /// <param name="index"></param>
        /// <param name="type"></param>
        /// <param name="enabled"></param>
        public OutContactCondition(int index, int type= 1, bool enabled = true): this()
        {
            // TOn and TOff keep the 0.1 and 0.9 set by the chained parameterless constructor; the
            // lists it created are replaced by new empty ones.
            IsEnabled = enabled;
            Index = index;
            Type = type;
            Name = Title = ConditionName(Type);

            ListOutContacts = new List<OutContact>();
            ListInContacts = new List<InContact>();
        }
        
        /// <summary>
        /// Конструктор копирования
        /// </summary>
        /// <param name="val"></param>
        public OutContactCondition(OutContactCondition val)
        {
            IsEnabled = val.IsEnabled;
            Index = val.Index;
            Type = val.Type;
            Name = val.Name;
            Title = val.Title;

            TOn = val.TOn;
            TOff = val.TOff;

            // The new lists hold the same OutContact and InContact objects as the source, so
            // changing a contact affects both; SelectedInContactIndex is not copied and starts at
            // 0.
            ListOutContacts = new List<OutContact>(val.ListOutContacts);
            ListInContacts = new List<InContact>(val.ListInContacts);
        }

        /// <summary>
        /// Конструктор с XElement
        /// </summary>
        /// <param name="el"></param>
        public OutContactCondition(XElement el): this()
        {
            // Loading starts from the parameterless defaults; a wrong element name returns false
            // and leaves them in place.
            LoadFromXElement(el);
        }

        public List<InContact> ListEnabledInContacts
        {
            // Each read returns a new list, so adding to or removing from it leaves ListInContacts
            // unchanged, though the contact objects themselves are shared.
            get { return new List<InContact>(ListInContacts.Where(cont => cont.IsEnabled).ToList()); }
        }

        public List<OutContact> ListEnabledOutContacts
        {
            get { return new List<OutContact>(ListOutContacts.Where(cont => cont.IsEnabled).ToList()); }
        }
        /// <summary>
        /// Only read and written through SelectedInContactIndex; no loading or saving code here
        /// touches it.
        /// </summary>
        int _selectedInContactIndex;
        public int SelectedInContactIndex
        {
            get { return _selectedInContactIndex; }
            set { _selectedInContactIndex = value; }
        }
        #endregion

        #region Конвертация к/из XElement

        /// <summary>
        /// Функция загрузки из XElement
        /// </summary>
        public bool LoadOutContactsFromXElement(XElement el)
        {
            try
            {
                // The list is replaced first, so a null element or any failure leaves no output
                // contacts.
                ListOutContacts = new List<OutContact>();
                if (el == null)
                    return false;

                // Index is parsed when the foreach enumerates the query, and sorting completes
                // before the first Add. A missing or non-numeric Index therefore throws, the catch
                // returns false, and the list stays empty. Indexes 3, 0, 1 load in the order 0, 1,
                // 3.
                var outConts = from el2 in el.Elements("Output")
                              orderby Int32.Parse(el2.Attribute("Index").Value)
                              select el2;
                if (outConts == null)
                    return false;

                foreach (var outCont in outConts)
                    ListOutContacts.Add(new OutContact(outCont));

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Функция загрузки из XElement
        /// </summary>
        public bool LoadInContactsFromXElement(XElement el)
        {
            try
            {
                // Same behaviour as the output loader: the list is reset first, and a null Inputs
                // element gives an empty list and false.
                ListInContacts = new List<InContact>();
                if (el == null)
                    return false;

                var inConts = from el2 in el.Elements("Input")
                              orderby Int32.Parse(el2.Attribute("Index").Value)
                              select el2;
                if (inConts == null)
                    return false;

                foreach (var inCont in inConts)
                    ListInContacts.Add(new InContact(inCont));

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// Функция загрузки из XElement
        /// </summary>
        /// <param name="el"></param>
        /// <returns></returns>
        public bool LoadFromXElement(XElement el)
        {
            try
            {
                // A null element throws here and the catch returns false; the other fields are not
                // reset on any failure.
                if (el.Name != "OutContactsCondition")
                    return false;

                LoadBaseFromXElement(el);

                // Type, TOn and TOff change only when their attribute is present and parses;
                // otherwise the earlier values stay.
                attr = el.Attribute("Type");
                if (attr != null)
                    if (Int32.TryParse(attr.Value, out nVal))
                        Type = nVal;

                // TOn and TOff are parsed with the current culture, the same culture GetXElement
                // uses when writing them with ToString().
                attr = el.Attribute("TOn");
                if (attr != null)
                    if (Double.TryParse(attr.Value, out dVal))
                        TOn = dVal;

                attr = el.Attribute("TOff");
                if (attr != null)
                    if (Double.TryParse(attr.Value, out dVal))
                        TOff = dVal;
/*
         Format    <OutContactsCondition>
                     <Contacts>
                      <Outputs>
                        <Output Index="0" IsEnable="False" Name="1" Title="Конт.1" InitState="0" />
                        <Output Index="1" IsEnable="False" Name="2" Title="Конт.2" InitState="0" />
                        <Output Index="2" IsEnable="False" Name="3" Title="Конт.3" InitState="0" />
                        <Output Index="3" IsEnable="False" Name="4" Title="Конт.4" InitState="0" /> 
                      </Outputs>
                      <Inputs>
                        <Input Index="0" IsEnable="True" Name="1" Title="Конт.1" Type="0" />
                        <Input Index="1" IsEnable="True" Name="2" Title="Конт.2" Type="0" />
                        <Input Index="2" IsEnable="True" Name="3" Title="Конт.3" Type="0" />
                        <Input Index="3" IsEnable="True" Name="4" Title="Конт.4" Type="0" />
                        <Input Index="4" IsEnable="True" Name="5" Title="Конт.5" Type="0" /> 
                     </Inputs>
                   </Contacts>
                </OutContactsCondition>

*/
                LoadOutContactsFromXElement(el.XPathSelectElement("Contacts/Outputs"));
                LoadInContactsFromXElement(el.XPathSelectElement("Contacts/Inputs"));
                // Returns true even when a contact section was missing or failed to load.
                // XPathSelectElement yields null for an absent path, so the matching list is then
                // empty.
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Конвертация в XElement для сохранения в XML
        /// </summary>
        public XElement GetXElement
        {
            get
            {
                try
                {
                    // Base fields come first, then Type, TOn and TOff as attributes, then a
                    // Contacts child.
                    XElement el = GetBaseXElement("OutContactsCondition");
                    if (el == null)
                        return null;

                    el.Add(new XAttribute("Type", Type.ToString()));
                    el.Add(new XAttribute("TOn", TOn.ToString()));
                    el.Add(new XAttribute("TOff", TOff.ToString()));

                    #region Добавляем выходные контакты
                    XElement cont = new XElement("Contacts");
                    if(cont != null)
                    {
                        // ItemsList.GetXElement returns null for an empty list and Add ignores
                        // null, so an empty list produces no Outputs or Inputs child while
                        // Contacts is still written, possibly empty.
                        var outConts = new ItemsList<OutContact>(ListOutContacts);
                        cont.Add(outConts.GetXElement("Outputs"));
                        
                        var inConts = new ItemsList<InContact>(ListInContacts);
                        cont.Add(inConts.GetXElement("Inputs"));
                    }
                    el.Add(cont);
                    #endregion

                    return el;
                }
                catch (Exception ex)
                {
                }
                // Any exception while building gives null instead of a partial element.
                return null;
            }
        }

        #endregion
    }
}

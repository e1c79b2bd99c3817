/*
 * Holds groups of input contacts and, for each input, the output contacts it is redirected to,
 * read from XML and written back. ContactGroup reads the Input elements under Inputs into
 * ContactInput objects. InputContactIndex finds an input by its number, and each GetXElement
 * writes the same attribute names the constructors read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace IECForm
{
    /// <summary>
    /// Входной контакт и список выходных контактов, на которые он перенаправляется.
    /// XML: Input Num, Name, Title, Outs (номера выходов через Constants.Spliter).
    /// </summary>
    public class ContactInput
    {
        public byte Num;
        public string Name;
        public string Title;
        public List<int> m_listRedirectOutContacts = new List<int>();

        public ContactInput(byte num, string name, string title)
        {
            Num = num;
            Name = name;
            Title = title;
        }

        public ContactInput(XElement el)
        {
            // Num is required and must parse as a byte, 0 to 255. Name defaults to Num + 1 as
            // text, so Num 0 gives "1", and Title then defaults to Name.
            Num = byte.Parse(el.Attribute("Num").Value);
            XAttribute attr = el.Attribute("Name");
            Name = attr != null ? attr.Value : (Num + 1).ToString();
            attr = el.Attribute("Title");
            Title = attr != null ? attr.Value : Name;
            attr = el.Attribute("Outs");
            if (attr != null)
                m_listRedirectOutContacts = attr.Value.Split(new[] { Constants.Spliter }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
        }

        public XElement GetXElement()
        {
            return new XElement("Input",
                new XAttribute("Num", Num),
                new XAttribute("Name", Name),
                new XAttribute("Title", Title),
                new XAttribute("Outs", string.Join(Constants.Spliter.ToString(), m_listRedirectOutContacts)));
        }
    }

    /// <summary>
    /// Список входных контактов группы
    /// </summary>
    public class ContactInputs
    {
        public List<ContactInput> m_listContacts = new List<ContactInput>();
    }

    /// <summary>
    /// Группа входных контактов с перенаправлениями (RetomConfig/IO/Contacts/Inputs/Group).
    /// </summary>
    public class ContactGroup
    {
        public int Index;
        public string Title;
        public bool Enable;
        public ContactInputs listInputs = new ContactInputs();

        public ContactGroup(int index, string title, bool enable)
        {
            Index = index;
            Title = title;
            Enable = enable;
        }

        /// <summary>
        /// Starts from Index 0, an empty Title and Enable true. A null element keeps these
        /// defaults, and TryParse keeps them when an attribute holds bad text, unlike ContactInput,
        /// which throws.
        /// </summary>
        public ContactGroup(XElement el) : this(0, "", true)
        {
            if (el == null) return;
            int index;
            bool enable;
            XAttribute attr = el.Attribute("Index");
            if (attr != null && int.TryParse(attr.Value, out index)) Index = index;
            attr = el.Attribute("Title");
            if (attr != null) Title = attr.Value;
            attr = el.Attribute("Enable");
            if (attr != null && bool.TryParse(attr.Value, out enable)) Enable = enable;
            foreach (XElement input in el.Elements("Inputs").Elements("Input"))
                listInputs.m_listContacts.Add(new ContactInput(input));
        }

        /// <summary>
        /// Индекс в списке входа с номером num, иначе -1
        /// </summary>
        public int InputContactIndex(int num, out ContactInput input)
        {
            input = null;
            // Linear search; with duplicate numbers, the first match in list order is returned.
            for (int i = 0; i < listInputs.m_listContacts.Count; i++)
            {
                if (listInputs.m_listContacts[i].Num == num)
                {
                    input = listInputs.m_listContacts[i];
                    return i;
                }
            }
            return -1;
        }

        public XElement GetXElement()
        {
            // Enable is written in lower case, which bool.TryParse reads back.
            return new XElement("Group",
                new XAttribute("Index", Index),
                new XAttribute("Title", Title),
                new XAttribute("Enable", Convert.ToString(Enable).ToLower()),
                new XElement("Inputs", listInputs.m_listContacts.Select(el => el.GetXElement())));
        }
    }
}

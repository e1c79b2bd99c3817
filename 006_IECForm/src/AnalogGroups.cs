/*
 * Loads analog output groups from configuration XML and writes them back through the GetXElement
 * methods. AnalogGroups builds one AnalogGroup per Group element, or a single default group when
 * there is none. Each AnalogGroup reads its Output elements. It then creates one SVForDepends per
 * outgoing SV stream passed in, in stream order, and takes saved settings from a matching SvCB
 * element when one exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace IECForm
{
    /// <summary>
    /// Аналоговый выход группы (RetomConfig/IO/Analog/Outputs/Group/Output Index, Title)
    /// </summary>
    public class AnalogOut
    {
        public int Index;
        public string Title;

        public AnalogOut(int index, string title)
        {
            Index = index;
            Title = title;
        }
    }

    public class AnalogOuts
    {
        public List<AnalogOut> m_listAnalOuts = new List<AnalogOut>();
    }

    /// <summary>
    /// Перенаправление выходов группы на каналы SV потока (Group/DependsSv/SvCB).
    /// arrOutNumbers[канал потока] = Index выхода или -1.
    /// </summary>
    public class SVForDepends
    {
        public string Id;
        public bool Enable;
        public bool EnableMultiSelect;
        public bool NullToUnselect;
        public uint SampleRate;
        /// <summary>
        /// Length is fixed at Constants.SVChanNum whatever the XML holds, and every channel starts
        /// unrouted.
        /// </summary>
        public int[] arrOutNumbers = Enumerable.Repeat(-1, Constants.SVChanNum).ToArray();

        public SVForDepends(string id, uint rate)
        {
            Id = id;
            SampleRate = rate;
        }

        public SVForDepends(XElement el)
        {
            XAttribute attr = el.Attribute("Id");
            Id = attr != null ? attr.Value : string.Empty;
            attr = el.Attribute("Enable");
            // A missing boolean attribute gives false; a present one goes through bool.Parse,
            // which accepts true or false in any letter case and throws on other text.
            Enable = attr != null && bool.Parse(attr.Value);
            attr = el.Attribute("MultiSelect");
            EnableMultiSelect = attr != null && bool.Parse(attr.Value);
            attr = el.Attribute("NullToUnselect");
            NullToUnselect = attr != null && bool.Parse(attr.Value);
            attr = el.Attribute("Rate");
            // Rate defaults to 80 when absent, but AnalogGroup replaces it with the stream's own
            // rate.
            SampleRate = attr != null ? uint.Parse(attr.Value) : 80;
            attr = el.Attribute("Outs");
            if (attr != null)
            {
                // Extra numbers beyond the array are ignored and missing ones leave -1, so Outs
                // with two entries sets only channels 0 and 1.
                string[] outs = attr.Value.Split(Constants.Spliter);
                for (int i = 0; i < arrOutNumbers.Length && i < outs.Length; i++)
                    arrOutNumbers[i] = int.Parse(outs[i]);
            }
        }

        public XElement GetXElement()
        {
            // Booleans are written in lower case and Outs lists every channel, so the element
            // reads back through the XElement constructor with the same values.
            return new XElement("SvCB",
                new XAttribute("Id", Id),
                new XAttribute("Enable", Convert.ToString(Enable).ToLower()),
                new XAttribute("MultiSelect", Convert.ToString(EnableMultiSelect).ToLower()),
                new XAttribute("NullToUnselect", Convert.ToString(NullToUnselect).ToLower()),
                new XAttribute("Rate", SampleRate),
                new XAttribute("Outs", string.Join(Constants.Spliter.ToString(), arrOutNumbers)));
        }
    }

    public class ListOfSVForDepends
    {
        public List<SVForDepends> m_listSV = new List<SVForDepends>();
    }

    /// <summary>
    /// Группа аналоговых выходов (RetomConfig/IO/Analog/Outputs/Group)
    /// </summary>
    public class AnalogGroup
    {
        public int Index;
        public string Title;
        public AnalogOuts listOuts = new AnalogOuts();
        public ListOfSVForDepends listOfDependsSV = new ListOfSVForDepends();

        public AnalogGroup(XElement el, IEnumerable<SvOut> svOuts)
        {
            XAttribute attr = el.Attribute("Index");
            Index = attr != null ? int.Parse(attr.Value) : 0;
            attr = el.Attribute("Title");
            // Without a Title the name is built from Index + 1, so Index 2 gives group number 3.
            Title = attr != null ? attr.Value : "Группа " + (Index + 1);
            // Each Output must carry Index and Title attributes, and int.Parse throws on a
            // non-numeric Index.
            foreach (XElement output in el.Elements("Output"))
                listOuts.m_listAnalOuts.Add(new AnalogOut(int.Parse(output.Attribute("Index").Value), output.Attribute("Title").Value));
            // по одному перенаправлению на каждый исходящий поток
            foreach (SvOut svOut in svOuts)
            {
                // The first SvCB whose Id equals the stream Id wins. SvCB entries for streams not
                // passed in are not kept, so they are dropped by the next GetXElement.
                XElement dep = el.Elements("DependsSv").Elements("SvCB").FirstOrDefault(x => (string)x.Attribute("Id") == svOut.m_strId);
                SVForDepends svDep = dep != null ? new SVForDepends(dep) : new SVForDepends(svOut.m_strId, svOut.m_uiRate);
                // The stream's rate always overrides any Rate stored in XML.
                svDep.SampleRate = svOut.m_uiRate;
                listOfDependsSV.m_listSV.Add(svDep);
            }
        }

        public XElement GetXElement()
        {
            return new XElement("Group",
                new XAttribute("Index", Index),
                new XAttribute("Title", Title),
                listOuts.m_listAnalOuts.Select(el => new XElement("Output", new XAttribute("Index", el.Index), new XAttribute("Title", el.Title))),
                new XElement("DependsSv", listOfDependsSV.m_listSV.Select(el => el.GetXElement())));
        }
    }

    /// <summary>
    /// Группы аналоговых выходов устройства. Без групп в конфигурации - одна группа из восьми выходов Ia..Un.
    /// </summary>
    public class AnalogGroups
    {
        public List<AnalogGroup> m_listGroups = new List<AnalogGroup>();

        public AnalogGroups(XElement elOutputs, IEnumerable<SvOut> svOuts)
        {
            // If Outputs is missing or has no Group, a generated group is used whose Output titles
            // are the emAnalogChanTitle names for 0 to Constants.SVChanNum - 1.
            if (elOutputs == null || elOutputs.Element("Group") == null)
            {
                elOutputs = new XElement("Outputs", new XElement("Group", new XAttribute("Index", 0),
                    Enumerable.Range(0, Constants.SVChanNum).Select(i => new XElement("Output",
                        new XAttribute("Index", i), new XAttribute("Title", Enum.GetName(typeof(emAnalogChanTitle), i))))));
            }
            foreach (XElement group in elOutputs.Elements("Group"))
                m_listGroups.Add(new AnalogGroup(group, svOuts));
        }
    }
}

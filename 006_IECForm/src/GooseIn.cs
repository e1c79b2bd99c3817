/*
 * Holds the settings of one incoming GOOSE control block and moves them to and from a GSEControl
 * XML element. A block can be built with defaults, read from an existing element, or copied from
 * another instance. GetXElement builds a new element, while SetXml rewrites one already in the
 * tree. SetNextVal scans the sibling blocks under a common root and picks the first MAC address,
 * control block name and appID not yet used, so a newly added block does not collide with existing
 * ones. Equals compares every field, and the operators and hash code build on it.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Windows.Forms;
using System.Xml.XPath;

namespace IECForm
{
    /// <summary>
    /// Класс для GOOSE
    /// ВХОДЯЩИЕ
    /// </summary>
    public class GooseIn
    {
        /// <summary>
        /// Имя присоеденённого IED.
        /// </summary>
        public string m_strIEDname;
        /// <summary>
        /// Имя присоединённого LDevice.
        /// </summary>
        public string m_strLDevice;
        /// <summary>
        /// Разрешение приёма GOOSE данных из этого control block.
        /// </summary>
        public bool m_boEnable;
        /// <summary>
        /// Назначенный порт.
        /// </summary>
        public byte m_byPortNum;
        /// <summary>
        /// Разрешение использования MAC-Address.
        /// </summary>
        public bool m_boEnableMac;
        /// <summary>
        /// Собственный MAC-Address.
        /// </summary>
        public string m_strMacAdress;
        /// <summary>
        /// Имя управляющей структуры в dataSet.
        /// </summary>
        public string m_strCBName;
        /// <summary>
        /// Разрешение использования AppID.
        /// </summary>
        public bool m_boEnableAppId;
        /// <summary>
        /// Собственный AppID.
        /// </summary>
        public UInt16 m_uiAppId;
        /// <summary>
        /// Разрешение использования ИД GOOSE.
        /// </summary>
        public bool m_boEnableGooseId;
        /// <summary>
        /// Собственный ИД GOOSE.
        /// </summary>
        public string m_strGooseId;
        /// <summary>
        /// Разрешение использования версии конфигурации.
        /// </summary>
        public bool m_boEnableConfRev;
        /// <summary>
        /// Версия конфигурации.
        /// </summary>
        public UInt32 m_uiConfRev;

        

        /// <summary>
        /// Gives a block enabled on port 0 with fixed identifiers; when adding it to an existing
        /// set, a caller can follow with SetNextVal to replace the MAC, name and identifier with
        /// free ones.
        /// </summary>
        public GooseIn()
        {
            m_boEnable = true;
            m_byPortNum = 0;
            m_strIEDname = "RET_0001";
            m_strLDevice = "CTRL";
            m_boEnableMac = true;
            m_strMacAdress = "01-0C-CD-01-00-01";
            m_boEnableAppId = true;
            m_uiAppId = 1;
            m_strCBName = "Control_DataSet1";
            m_boEnableGooseId = true;
            m_strGooseId = "0";
            m_boEnableConfRev = true;
            m_uiConfRev = 1;
        }

        /// <summary>
        /// Конструктор для входящих. Данные берются из существующих входящих.
        /// </summary>
        /// <param name="el">Входящие.</param>
        public GooseIn(XElement el)
        {
            // Each field is read in turn and falls back to its default when the attribute is
            // missing or does not parse, so a partial element still yields a usable block. Any
            // exception instead stops reading, shows an error box and leaves later fields at their
            // type defaults (null strings, zeros, false).
            try
            {

                // The IED name is taken from the parent element because GSEControl carries no such
                // attribute, and GetXElement does not write it either. If el has no parent, this
                // throws and ends in the catch.
                XAttribute attr = el.Parent.Attribute("name");
                m_strIEDname = (attr != null ? attr.Value : "RET_001");
                attr = el.Attribute("ldInst");
                m_strLDevice = (attr != null ? attr.Value : "CTRL");
                attr = el.Attribute("name");
                m_strCBName = (attr != null ? attr.Value : "Control_DataSet1");
                attr = el.Attribute("Enable");
                // TryParse writes its out field even on failure, so the default must be assigned
                // afterwards. bool.TryParse ignores case, so both "true" and "True" are accepted.
                if ((attr == null) || (!bool.TryParse(attr.Value, out m_boEnable)))
                    m_boEnable = true;
                attr = el.Attribute("PortNum");
                // Values above 255, negative values or non-numbers fail byte.TryParse and give
                // port 0.
                if ((attr == null) || (!byte.TryParse(attr.Value, out m_byPortNum)))
                    m_byPortNum = 0;
                attr = el.Attribute("EnableMac");
                if ((attr == null) || (!bool.TryParse(attr.Value, out m_boEnableMac)))
                    m_boEnableMac = true;
                attr = el.Attribute("EnableAppId");
                if ((attr == null) || (!bool.TryParse(attr.Value, out m_boEnableAppId)))
                    m_boEnableAppId = true;
                attr = el.Attribute("EnableGoId");
                if ((attr == null) || (!bool.TryParse(attr.Value, out m_boEnableGooseId)))
                    m_boEnableGooseId = true;
                attr = el.Attribute("EnableConfRev");
                if ((attr == null) || (!bool.TryParse(attr.Value, out m_boEnableConfRev)))
                    m_boEnableConfRev = true;
                attr = el.Attribute("appID");
                // The appID attribute is stored as a string in the GOOSE identifier field, while
                // the numeric APPID is read separately from the Address list below.
                m_strGooseId = (attr != null ? attr.Value : "1");

                attr = el.Attribute("confRev");
                if ((attr == null) || (!uint.TryParse(attr.Value, out m_uiConfRev)))
                    m_uiConfRev = 1;

                // If there is no Address child, Element returns null and Elements throws. Reading
                // then ends in the error box with the MAC left null and the APPID left 0.
                IEnumerable<XElement> lstXEl = el.Element("Address").Elements("P");
                foreach (XElement ell in lstXEl)
                {
                    // Every P entry is tested against both types by substring, and a P without a
                    // type attribute throws. Example: "01:0c:cd:01:00:2a" becomes
                    // "01-0C-CD-01-00-2A".
                    if (ell.Attribute("type").Value.IndexOf("MAC-Address") > -1)
                        m_strMacAdress = ell.Value.ToUpper().Replace(':', '-');
                    // An APPID outside 0..65535 or not numeric becomes 0 here, unlike the default
                    // of 1 used by the parameterless constructor.
                    if (ell.Attribute("type").Value.IndexOf("APPID") > -1)
                        if (!UInt16.TryParse(ell.Value, out m_uiAppId))
                            m_uiAppId = 0;
                }
            }
            catch
            {
                MessageBox.Show("Ошибка чтения данных!", "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Copies each field of val one by one; val must not be null, or the first access throws
        /// NullReferenceException.
        /// </summary>
        public GooseIn(GooseIn val)
        {
            m_boEnable = val.m_boEnable;
            m_byPortNum = val.m_byPortNum;
            m_strIEDname = val.m_strIEDname;
            m_strLDevice = val.m_strLDevice;
            m_boEnableMac = val.m_boEnableMac;
            m_strMacAdress = val.m_strMacAdress;
            m_boEnableAppId = val.m_boEnableAppId;
            m_uiAppId = val.m_uiAppId;
            m_strCBName = val.m_strCBName;
            m_boEnableGooseId = val.m_boEnableGooseId;
            m_strGooseId = val.m_strGooseId;
            m_boEnableConfRev = val.m_boEnableConfRev;
            m_uiConfRev = val.m_uiConfRev;
        }

        /// <summary>
        /// Получить из структуры XElement.
        /// </summary>
        /// <returns>Возвращает структуру XElement.</returns>
        public XElement GetXElement()
        {
            // LINQ to XML writes bool and numeric attribute values in XML form, so booleans appear
            // as lowercase "true" or "false". This is the same text SetXml produces and the
            // reading constructor parses.
            return new XElement("GSEControl",
                                    new XAttribute("ldInst", m_strLDevice),
                                    new XAttribute("name", m_strCBName),

                                    new XAttribute("Enable", m_boEnable),
                                    new XAttribute("PortNum", m_byPortNum),
                                    new XAttribute("EnableMac", m_boEnableMac),
                                    new XAttribute("EnableAppId", m_boEnableAppId),
                                    new XAttribute("EnableGoId", m_boEnableGooseId),
                                    new XAttribute("EnableConfRev", m_boEnableConfRev),

                                    new XAttribute("appID", m_strGooseId),
                                    new XAttribute("confRev", m_uiConfRev),

                                    new XElement("Address",
                                        new XElement("P", new XAttribute("type", "MAC-Address"), m_strMacAdress),
                                        new XElement("P", new XAttribute("type", "APPID"), m_uiAppId)
                                        )
                                    );
            //<GSEControl ldInst="CTRL" name="Control" Enable="true" PortNum="1" 
            //            EnableMac="true" EnableAppId="true" EnableGoId="true" EnableConfRev="true"  
            //            appID="1" confRev="1">
            //   <Address>
            //       <P type="MAC-Address">01-0C-CD-01-00-01</P>
            //       <P type="APPID">1</P>
            //   </Address>
            // </GSEControl>
        }


        /// <summary>
        /// Writes the fields into an existing element in place, keeping its other attributes and
        /// children. A null element is ignored without a message.
        /// </summary>
        public void SetXml(XElement el)
        {
            try
            {
                if (el == null) return;
                el.SetAttributeValue("ldInst", m_strLDevice);
                el.SetAttributeValue("name", m_strCBName);
                // Convert.ToString gives "True" or "False", so ToLower makes it match the form
                // written by GetXElement.
                el.SetAttributeValue("Enable", Convert.ToString(m_boEnable).ToLower());
                el.SetAttributeValue("PortNum", m_byPortNum);
                el.SetAttributeValue("EnableMac", Convert.ToString(m_boEnableMac).ToLower());
                el.SetAttributeValue("EnableAppId", Convert.ToString(m_boEnableAppId).ToLower());
                el.SetAttributeValue("EnableGoId", Convert.ToString(m_boEnableGooseId).ToLower());
                el.SetAttributeValue("EnableConfRev", Convert.ToString(m_boEnableConfRev).ToLower());

                el.SetAttributeValue("appID", m_strGooseId);
                el.SetAttributeValue("confRev", m_uiConfRev.ToString());

                // Only P entries that already exist are updated; if one of the two types is
                // absent, it is not added. A missing Address throws after the attributes above
                // have been written, so the element is left partly updated.
                IEnumerable<XElement> lstXEl = el.Element("Address").Elements("P");
                foreach (XElement ell in lstXEl)
                {
                    // The MAC is normalised again on write, so a value typed with colons or
                    // lowercase letters is stored as uppercase with dashes.
                    if (ell.Attribute("type").Value.ToString().IndexOf("MAC-Address") > -1)
                        ell.Value = m_strMacAdress.ToUpper().Replace(':', '-');
                    if (ell.Attribute("type").Value.ToString().IndexOf("APPID") > -1)
                        ell.Value = m_uiAppId.ToString();
                }
            }
            catch
            {
                MessageBox.Show("Ошибка чтения данных!", "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        /// <summary>
        /// Подбирает ближайшие значения полей для Address>*, appID
        /// </summary>
        /// <param name="elGooseIn">Все входящие элеметны.</param>
        /// <returns>В случае ошибки вернёт false.</returns>
        public bool SetNextVal(XElement elGooseIn)
        {
            try
            {
                XElement elxFind = null;

                string strMacDef = "01-0C-CD-01-00-01";
                string strNameDef = "Control_DataSet1";
                string strId = "0";

                string strMac = "01-0C-CD-01-00-";
                string strName = "Control_DataSet";
                UInt32 ind = 1;
                // Tries the last MAC byte from 1 upward and stops at the first value no block
                // uses. Example: with ...-01 and ...-02 present, ind reaches 3 and gives
                // 01-0C-CD-01-00-03. X2 pads to two hex digits, so 10 becomes 0A, and 256 gives
                // three digits, 100.
                for (; ind < UInt32.MaxValue; ind++)
                {
                    strMacDef = strMac + string.Format("{0:X2}", ind);
                    elxFind = elGooseIn.XPathSelectElement("*/GSEControl/Address/P[@type='MAC-Address' and .='" + strMacDef + "']");
                    if (elxFind == null)
                        break;
                }
                // The same search is run for names: with Control_DataSet1 taken, the result is
                // Control_DataSet2. The comparison is exact text, so Control_DataSet01 does not
                // occupy index 1.
                for (ind = 1; ind < UInt32.MaxValue; ind++)
                {
                    strNameDef = strName + ind;
                    elxFind = elGooseIn.XPathSelectElement("*/GSEControl[@name='" + strNameDef + "']");
                    if (elxFind == null)
                        break;
                }
                // The appID search also compares text, so an existing "01" does not block "1".
                // strId always ends at "1" or higher, never at its initial "0".
                for (ind = 1; ind < UInt32.MaxValue; ind++)
                {
                    strId = ind.ToString();
                    elxFind = elGooseIn.XPathSelectElement("*/GSEControl[@appID='" + strId + "']");
                    if (elxFind == null)
                        break;
                }
                
                // Fields are assigned only after all three searches succeed, so a failure that
                // returns false leaves the instance unchanged.
                m_strMacAdress = strMacDef;
                m_strCBName = strNameDef;
                m_strGooseId = strId;
                return true;
            }
            catch
            {
                return false;
            }
        }



        /// <summary>
        /// Сравнение данных.
        /// </summary>
        /// <param name="obj">Объект для сравнения.</param>
        /// <returns>true если все поля равны.</returns>
        public override bool Equals(object obj)
        {
            // All thirteen fields must match, including the IED name that GetXElement does not
            // write.
            if (obj == null)
                return false;
            if (!(obj is GooseIn))
                return false;
            if (((GooseIn)obj).m_strIEDname != m_strIEDname)
                return false;
            if (((GooseIn)obj).m_strLDevice != m_strLDevice)
                return false;
            if (((GooseIn)obj).m_boEnable != m_boEnable)
                return false;
            if (((GooseIn)obj).m_byPortNum != m_byPortNum)
                return false;
            if (((GooseIn)obj).m_boEnableMac != m_boEnableMac)
                return false;
            if (((GooseIn)obj).m_boEnableAppId != m_boEnableAppId)
                return false;
            if (((GooseIn)obj).m_boEnableGooseId != m_boEnableGooseId)
                return false;
            if (((GooseIn)obj).m_boEnableConfRev != m_boEnableConfRev)
                return false;
            if (((GooseIn)obj).m_strMacAdress != m_strMacAdress)
                return false;
            if (((GooseIn)obj).m_uiAppId != m_uiAppId)
                return false;
            if (((GooseIn)obj).m_strCBName != m_strCBName)
                return false;
            if (((GooseIn)obj).m_strGooseId != m_strGooseId)
                return false;
            if (((GooseIn)obj).m_uiConfRev != m_uiConfRev)
                return false;
            return true;
        }

        /// <summary>
        /// Hashes only the control block name. Objects equal under Equals share that name and
        /// therefore share a hash, while a null name hashes as the empty string.
        /// </summary>
        public override int GetHashCode()
        {
            return (m_strCBName ?? string.Empty).GetHashCode();
        }

        public static bool operator ==(GooseIn val1, GooseIn val2)
        {
            // Two null references are equal, and null never equals an instance. Otherwise Equals
            // handles the right-hand side, including a null one.
            if (ReferenceEquals(val1, null))
                return ReferenceEquals(val2, null);
            return val1.Equals(val2);
        }
        public static bool operator !=(GooseIn val1, GooseIn val2)
        {
            // Defined through == so the two operators can never disagree.
            return !(val1 == val2);
        }
    }
}

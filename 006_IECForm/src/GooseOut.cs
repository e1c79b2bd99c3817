/*
 * Holds the settings of one outgoing GOOSE control block: addressing, data set and control block
 * names, timing values and a per-contact type table. It converts these settings to and from a
 * GSEControl XML element. The XML constructor reads an existing element, and GetXElement builds a
 * new one from the fields. SetXml writes the fields back into an existing element in place.
 * SetNextVal picks names, a MAC address and an identifier that do not collide with other
 * GSEControl elements, and Equals compares every saved setting.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.XPath;

namespace IECForm
{
    /// <summary>
    /// Every field is public and is edited directly by callers. The contact table m_arrContType is
    /// sized by Constants.MaxOutContNum and is indexed from zero, while the XML numbers contacts
    /// from one.
    /// </summary>
    public class GooseOut
    {
        /// <summary>
        /// конструктор по умолчанию
        /// </summary>
        public GooseOut()
        {
            // The default constructor leaves m_boSelectContacts and m_boDP at false and all
            // contact types at 0, so GetXElement writes an empty DataSet until contacts are
            // chosen.
            m_boEnable = true;
            m_byPortNum = 0;

            m_strIEDname = "RET_0001";
            m_strLDevice = "CTRL";
            m_strMacAdress = "01-0C-CD-01-00-01";
            m_byVLanPriority = 4;
            m_usVLanId = 0;
            m_usAppId = 1;
            m_strCBName = "Control_DataSet1";

            m_strDatSetName = "DataSet1";
            m_strGooseId = "0";
            m_iTest = 1;
            m_uiConfRev = 1;
            m_usQuality = 0;
            m_iNdsCom = 0;

            m_iEnableStructures = 0;

            m_arrContType = new byte[Constants.MaxOutContNum];
            for (byte i = 0; i < Constants.MaxOutContNum; i++)
                m_arrContType[i] = 0;

            m_iStValPos = 1;
            m_iQualityPos = 1;
            m_iUTCPos = 0;

            // высота импульса (обычно однотипно для всех GOOSE)
            m_usMinTime = 10;

            // длительность импульса (обычно однотипна для всех GOOSE)
            m_usMaxTime = 2000;

            // множитель для таймера (обычно однотипен для всех GOOSE)
            m_usMulti = 2;
        }
        /// <summary>
        /// конструктор, запонляющий данными из структуры XML
        /// </summary>
        /// <param name="el">структура XML, описывающая GOOSE</param>
        public GooseOut(XElement el)
        {
            // Any exception stops reading at the failing step and shows a message. Fields not
            // reached by then keep their type defaults (null, 0, false), not the defaults of the
            // parameterless constructor; the contact table is created first, so it is never null.
            try
            {
                // The two flags start false here and are set only by the DataSet loop at the end,
                // so they stay false if reading fails before that loop.
                m_arrContType = new byte[Constants.MaxOutContNum];
                m_boSelectContacts = false;
                m_boDP = false;

                // The IED name is read from the parent element, not from el itself; a detached
                // element has no parent, and the exception jumps to the catch block.
                XAttribute att = el.Parent.Attribute("name");
                m_strIEDname = att != null ? att.Value : "RET_001";

                att = el.Attribute("name");
                m_strCBName = att != null ? att.Value : "Control_DataSet1";

                // TryParse writes 0 to the field when it fails, so the explicit fallback after it
                // is needed to restore the intended default.
                att = el.Attribute("Enable");
                if (att == null || !bool.TryParse(att.Value, out m_boEnable))
                    m_boEnable = true;

                att = el.Attribute("PortNum");
                if (att == null || !byte.TryParse(att.Value, out m_byPortNum))
                    m_byPortNum = 0;

                att = el.Attribute("ldInst");
                m_strLDevice = att != null ? att.Value : "CTRL";

                att = el.Attribute("datSet");
                m_strDatSetName = att != null ? att.Value : "DataSet1";

                // The fallback here is "1", while the parameterless constructor uses "0" for the
                // same field.
                att = el.Attribute("appID");
                m_strGooseId = att != null ? att.Value : "1";

                att = el.Attribute("Test");
                if (att == null || !int.TryParse(att.Value, out m_iTest))
                    m_iTest = 1;

                att = el.Attribute("confRev");
                if (att == null || !uint.TryParse(att.Value, out m_uiConfRev))
                    m_uiConfRev = 1;

                att = el.Attribute("Quality");
                if (att == null || !ushort.TryParse(att.Value, out m_usQuality))
                    m_usQuality = 0;

                // A missing NdsCom falls back to 1 and a missing QualityPos to 0, which differ
                // from the parameterless constructor's 0 and 1.
                att = el.Attribute("NdsCom");
                if (att == null || !int.TryParse(att.Value, out m_iNdsCom))
                    m_iNdsCom = 1;

                att = el.Attribute("stValPos");
                if (att == null || !int.TryParse(att.Value, out m_iStValPos))
                    m_iStValPos = 1;

                att = el.Attribute("QualityPos");
                if (att == null || !int.TryParse(att.Value, out m_iQualityPos))
                    m_iQualityPos = 0;

                att = el.Attribute("UTCPos");
                if (att == null || !int.TryParse(att.Value, out m_iUTCPos))
                    m_iUTCPos = 0;

                att = el.Attribute("EnableStructures");
                if (att == null || !int.TryParse(att.Value, out m_iEnableStructures))
                    m_iEnableStructures = 0;

                // A missing Address element throws here, so the timing values and contact table
                // that follow are not read. Every P child must carry a type attribute, or its
                // Value access throws.
                IEnumerable<XElement> Address = el.Element("Address").Elements("P");
                foreach (XElement item in Address)
                {
                    att = item.Attribute("type");
                    // Types are matched by substring, and one P can match several checks. A value
                    // such as "01:0c:cd:01:00:01" is stored as "01-0C-CD-01-00-01".
                    if (att.Value.IndexOf("MAC-Address") > -1) this.m_strMacAdress = item.Value.ToUpper().Replace(':', '-');
                    // Convert throws on non-numeric or out-of-range text, such as a VLAN priority
                    // above 255, which aborts the rest of the reading. APPID uses TryParse instead
                    // and falls back to 0.
                    if (att.Value.IndexOf("VLAN-ID") > -1) m_usVLanId = Convert.ToUInt16(item.Value);
                    if (att.Value.IndexOf("VLAN-PRIORITY") > -1) m_byVLanPriority = Convert.ToByte(item.Value);
                    if (att.Value.IndexOf("APPID") > -1)
                    {
                        if (!UInt16.TryParse(item.Value, out m_usAppId)) m_usAppId = 0;
                    }

                }

                // A missing or unparsable MinTime falls back to 5, not to the 10 used by the
                // parameterless constructor.
                XElement me = el.Element("MinTime");
               if ((me == null)||!ushort.TryParse(me.Value, out m_usMinTime))
                   m_usMinTime = 5;
               me = el.Element("MaxTime");
               if ((me == null) || !ushort.TryParse(me.Value, out m_usMaxTime))
                   m_usMaxTime = 2000;
               me = el.Element("Mul");
               if ((me == null) || !ushort.TryParse(me.Value, out m_usMulti))
                   m_usMulti = 2;

               // Each FCDA needs both ContNum and ContType to be stored; entries lacking either
               // are skipped silently.
               IEnumerable<XElement> DataSet = el.Element("DataSet").Elements("FCDA");
               byte contNum;
               byte contType;
               foreach(XElement dataItem in DataSet)
               {
                   att = dataItem.Attribute("ContNum");
                   if (att == null)
                       continue;
                   // byte.Parse throws on text outside 0..255. A ContNum of 0 gives index -1, and
                   // a ContNum above MaxOutContNum is out of range; both also end the reading
                   // through the catch block.
                   contNum = byte.Parse(att.Value);
                   att = dataItem.Attribute("ContType");
                   if (att == null)
                       continue;
                   contType = byte.Parse(att.Value);
                   // ContNum is one-based in the XML: ContNum 3 with ContType 2 stores 2 at index
                   // 2.
                   m_arrContType[contNum - 1] = contType;
                   if (contType == 2) m_boDP = true;
                   // This flag becomes true for any stored entry, even one with ContType 0,
                   // whereas IsSelectAnyContact counts only nonzero types.
                   m_boSelectContacts = true;

               }  

            }
            catch
            {
                // After the message, the object keeps whatever was read before the failure and is
                // still returned to the caller.
                MessageBox.Show("Ошибка чтения данных!", "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// конструктор, копирующий данные из переданной в него структуры
        /// </summary>
        /// <param name="val">струкута, описыващая GOOSE</param>
        public GooseOut(GooseOut val)
        {
            // A null argument throws a NullReferenceException here. m_boSelectContacts and m_boDP
            // are not copied and stay false in the copy.
            this.m_boEnable = val.m_boEnable;
            this.m_byPortNum = val.m_byPortNum;
            this.m_strIEDname = val.m_strIEDname;
            this.m_strLDevice = val.m_strLDevice;
            this.m_strMacAdress = val.m_strMacAdress;
            this.m_byVLanPriority = val.m_byVLanPriority;
            this.m_usVLanId = val.m_usVLanId;
            this.m_usAppId = val.m_usAppId;
            this.m_strCBName = val.m_strCBName;
            this.m_strDatSetName = val.m_strDatSetName;
            this.m_strGooseId = val.m_strGooseId;
            this.m_iTest = val.m_iTest;
            this.m_uiConfRev = val.m_uiConfRev;
            this.m_usQuality = val.m_usQuality;
            this.m_iNdsCom = val.m_iNdsCom;

            this.m_iEnableStructures = val.m_iEnableStructures;

            // The contact table gets a new array, so editing the copy's contacts does not change
            // the source. The source table must have at least MaxOutContNum entries.
            this.m_arrContType = new byte[Constants.MaxOutContNum];
            for (byte i = 0; i < Constants.MaxOutContNum; i++)
                this.m_arrContType[i] = val.m_arrContType[i];

            this.m_iStValPos = val.m_iStValPos;
            this.m_iQualityPos = val.m_iQualityPos;
            this.m_iUTCPos = val.m_iUTCPos;

            this.m_usMinTime = val.m_usMinTime;
            this.m_usMaxTime = val.m_usMaxTime;
            this.m_usMulti = val.m_usMulti;
        }

        /// <summary>
        /// Builds the FCDA entry for a zero-based contact index. Index 0 with type 2 gives doName
        /// "DPCSO1" and ContNum 1; with type 1 it gives "SPCSO1". Any other type returns null, and
        /// XContainer.Add ignores null, so such contacts are left out of the output.
        /// </summary>
        private XElement GetOutGooseContElem(int contNum)
        {
            // ldInst, prefix, lnClass and lnInst are fixed strings here and do not follow
            // m_strLDevice.
            if (this.m_arrContType[contNum] == 1)
                return new XElement("FCDA",
                             new XAttribute("ldInst", "CTRL"),
                             new XAttribute("prefix", "TEST"),
                             new XAttribute("lnClass", "GGIO"),
                             new XAttribute("lnInst", "1"),
                             new XAttribute("doName", "SPCSO" + (contNum + 1).ToString()),
                             new XAttribute("daName", "stVal"),
                             new XAttribute("ContNum", contNum + 1),
                            new XAttribute("ContType", this.m_arrContType[contNum]),
                            new XAttribute("desc", "Конт." + (contNum + 1).ToString()));
            else if (this.m_arrContType[contNum] == 2)
                return new XElement("FCDA",
                             new XAttribute("ldInst", "CTRL"),
                             new XAttribute("prefix", "TEST"),
                             new XAttribute("lnClass", "GGIO"),
                             new XAttribute("lnInst", "1"),
                             new XAttribute("doName", "DPCSO" + (contNum + 1).ToString()),
                             new XAttribute("daName", "stVal"),
                            new XAttribute("ContNum", contNum + 1),
                            new XAttribute("ContType", this.m_arrContType[contNum]),
                            new XAttribute("desc", "Конт." + (contNum + 1).ToString()));
            else return null;
        }
        /// <summary>
        /// формирование структуры XML на основе данных структуры с описанием GOOSE
        /// </summary>
        /// <returns></returns>
        public XElement GetXElement()
        {
            // The IED name is not written, because the XML constructor reads it from the parent
            // element. Passing the bool to XAttribute writes "true" or "false", which
            // bool.TryParse reads back.
            XElement el = new XElement("GSEControl",
                            new XAttribute("name", m_strCBName),
                            new XAttribute("Enable", m_boEnable),
                            new XAttribute("PortNum", m_byPortNum),
                            new XAttribute("ldInst", m_strLDevice),
                            new XAttribute("datSet", m_strDatSetName),
                            new XAttribute("appID", m_strGooseId),
                            new XAttribute("Test", m_iTest),
                            new XAttribute("confRev", m_uiConfRev),
                            new XAttribute("Quality", this.m_usQuality),
                            new XAttribute("NdsCom", m_iNdsCom),
                            new XAttribute("stValPos", m_iStValPos),
                            new XAttribute("QualityPos", m_iQualityPos),
                            new XAttribute("UTCPos", m_iUTCPos),
                            new XAttribute("EnableStructures", m_iEnableStructures),
                                new XElement("Address",
                                    new XElement("P",
                                        new XAttribute("type", "MAC-Address"),
                                        this.m_strMacAdress),
                                    new XElement("P",
                                        new XAttribute("type", "VLAN-ID"),
                                        this.m_usVLanId),
                                    new XElement("P",
                                        new XAttribute("type", "VLAN-PRIORITY"),
                                        this.m_byVLanPriority),
                                    new XElement("P",
                                        new XAttribute("type", "APPID"),
                                        this.m_usAppId)),
                                       new XElement("MinTime",
                                        new XAttribute("unit", "s"),
                                        new XAttribute("multiplier", "m"),
                                        this.m_usMinTime.ToString()),
                                        new XElement("MaxTime",
                                        new XAttribute("unit", "s"),
                                        new XAttribute("multiplier", "m"),
                                        this.m_usMaxTime.ToString()),
                            new XElement("Mul", this.m_usMulti.ToString()),
                            new XElement("DataSet",
                                new XAttribute("name", m_strDatSetName))
                            
                            );
            // The DataSet element is created just above, so this lookup always finds it.
            XElement dataSet = el.Element("DataSet");
            for (int i = 0; i < Constants.MaxOutContNum; i++)
            {
                // Contacts with type 0 are skipped, so only selected contacts appear, in
                // increasing contact number.
                if (m_arrContType[i] > 0)
                    dataSet.Add(GetOutGooseContElem(i));
            }
            return el;
        }
        /// <summary>
        /// заполнение структуры XML с описанием GOOSE данными из структуры
        /// </summary>
        /// <param name="el">струкута xml</param>
        public void SetXml(XElement el)
        {
            try
            {
                // Attributes and children that this method does not write are kept, which makes it
                // an in-place update rather than a rebuild.
                if (el == null) return;
                el.SetAttributeValue("name", m_strCBName);
                // Lowercasing gives the same "true"/"false" text that GetXElement writes.
                el.SetAttributeValue("Enable", Convert.ToString(this.m_boEnable).ToLower());
                el.SetAttributeValue("PortNum", m_byPortNum);
                el.SetAttributeValue("ldInst", m_strLDevice);
                el.SetAttributeValue("datSet", m_strDatSetName);
                el.SetAttributeValue("appID", m_strGooseId);
                el.SetAttributeValue("Test", m_iTest.ToString());
                el.SetAttributeValue("confRev", m_uiConfRev.ToString());
                el.SetAttributeValue("Quality", this.m_usQuality.ToString());
                el.SetAttributeValue("NdsCom", m_iNdsCom.ToString());
                el.SetAttributeValue("stValPos", this.m_iStValPos.ToString());
                el.SetAttributeValue("QualityPos", this.m_iQualityPos.ToString());
                el.SetAttributeValue("UTCPos", this.m_iUTCPos.ToString());
                el.SetAttributeValue("EnableStructures", this.m_iEnableStructures.ToString());

                // Only the P entries already present are updated; a missing address type is not
                // added, and a missing Address element throws into the catch block.
                IEnumerable<XElement> Address = el.Element("Address").Elements("P");
                foreach (XElement item in Address)
                {
                    if (item.Attribute("type").Value.IndexOf("MAC-Address") > -1) item.Value = m_strMacAdress.ToUpper().Replace(':', '-');
                    if (item.Attribute("type").Value.IndexOf("VLAN-ID") > -1) item.Value = m_usVLanId.ToString();
                    if (item.Attribute("type").Value.IndexOf("VLAN-PRIORITY") > -1) item.Value = m_byVLanPriority.ToString();
                    if (item.Attribute("type").Value.IndexOf("APPID") > -1) item.Value = m_usAppId.ToString();

                }
                // MinTime, MaxTime and Mul are created when absent, so they exist afterwards even
                // in an element that lacked them.
                XElement time = el.Element("MinTime");
                if (time == null)
                    el.Add(new XElement("MinTime"));
                el.Element("MinTime").Value = m_usMinTime.ToString();
                time = el.Element("MaxTime");
                if (time == null)
                    el.Add(new XElement("MaxTime"));
                el.Element("MaxTime").Value = m_usMaxTime.ToString();
                time = el.Element("Mul");
                if (time == null)
                    el.Add(new XElement("Mul"));
                el.Element("Mul").Value = m_usMulti.ToString();

                XElement dataSet = el.Element("DataSet");
                if (dataSet != null)
                {
                    // RemoveAll clears both the FCDA children and the attributes of DataSet before
                    // the selected contacts are added again.
                    dataSet.RemoveAll();
                }
                // This step throws if the element has no DataSet, which ends in the same error
                // message.
                for (int i = 0; i < Constants.MaxOutContNum; i++)
                {
                    if (m_arrContType[i] > 0)
                        dataSet.Add(GetOutGooseContElem(i));
                }
            }
            catch
            {
                MessageBox.Show("Ошибка чтения данных!", "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// автоматизированный выбор следующих значений для новых GOOSE
        /// </summary>
        /// <param name="elGooseOut">элемент XML-файла конфигурации, с которым идет работа</param>
        /// <returns></returns>
        public bool SetNextVal(XElement elGooseOut)
        {
            try
            {
                // The four searches are independent. Each tries the numbers 1, 2, 3, … and keeps
                // the first whose value is not found among the GSEControl elements two levels
                // below elGooseOut. The chosen numbers can therefore differ from one search to
                // another.
                string strMacAdress = "01-0C-CD-01-00-01";
                string strCBName = "Control_DataSet1";
                string strDatSetName = "DataSet1";
                string strGooseId = "0";

                string strMacAdressTmpl = "01-0C-CD-01-00-";
                string strCBNameTmpl = "Control_DataSet";
                string strDatSetNameTmpl = "DataSet";

                UInt32 uiAppId = 1;
                for (; uiAppId <= UInt32.MaxValue; uiAppId++)
                {
                    // The suffix uses at least two uppercase hex digits: 1 gives "…-00-01", 10
                    // gives "…-00-0A", 255 gives "…-00-FF" and 256 gives "…-00-100". The lookup is
                    // an exact text match against the stored MAC strings.
                    strMacAdress = strMacAdressTmpl + string.Format("{0:X2}", uiAppId);
                    if (elGooseOut.XPathSelectElement("*/GSEControl/Address/P[@type='MAC-Address' and .='" + strMacAdress + "']")
                        == null)
                    {
                        break;
                    }
                }
                uiAppId = 1;
                for (; uiAppId <= UInt32.MaxValue; uiAppId++)
                {
                    // If Control_DataSet1 and Control_DataSet2 already exist, this yields
                    // Control_DataSet3.
                    strCBName = strCBNameTmpl + uiAppId;
                    if (elGooseOut.XPathSelectElement("*/GSEControl[@name='" + strCBName + "']") == null)
                    {
                        break;
                    }  
                }
                uiAppId = 1;
                for (; uiAppId <= UInt32.MaxValue; uiAppId++)
                {
                    strDatSetName = strDatSetNameTmpl + uiAppId;
                    if (elGooseOut.XPathSelectElement("*/GSEControl/DataSet[@name='" + strDatSetName + "']")
                        == null)
                    {
                        break;
                    }
                }
                uiAppId = 1;
                for (; uiAppId <= UInt32.MaxValue; uiAppId++)
                {
                    // This value fills the appID attribute through m_strGooseId; m_usAppId,
                    // written in the Address APPID entry, is left unchanged.
                    strGooseId = Convert.ToString(uiAppId);
                    XElement findElem = elGooseOut.XPathSelectElement("*/GSEControl[@appID='" + strGooseId + "']");
                    if (findElem == null)
                    {
                        break;
                    }
                }
                // The fields are assigned only after all four searches succeed. An exception, such
                // as a null elGooseOut, returns false and leaves the object unchanged.
                m_strMacAdress = strMacAdress;
                m_strCBName = strCBName;
                m_strDatSetName = strDatSetName;
                m_strGooseId = strGooseId;
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Compares every saved setting, including the IED name and the full contact table, but not
        /// m_boSelectContacts or m_boDP. Strings are compared by value.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (!(obj is GooseOut)) return false;

            if (!(((GooseOut)obj).m_boEnable == m_boEnable)) return false;

            if (!(((GooseOut)obj).m_byPortNum == m_byPortNum)) return false;

            if (((GooseOut)obj).m_strIEDname != m_strIEDname) return false;

            if (((GooseOut)obj).m_strLDevice != m_strLDevice) return false;

            if (((GooseOut)obj).m_strMacAdress != m_strMacAdress) return false;

            if (!(((GooseOut)obj).m_byVLanPriority == m_byVLanPriority)) return false;

            if (!(((GooseOut)obj).m_usVLanId == m_usVLanId)) return false;

            if (!(((GooseOut)obj).m_usAppId == m_usAppId)) return false;

            if (((GooseOut)obj).m_strCBName != m_strCBName) return false;

            if (((GooseOut)obj).m_strDatSetName != m_strDatSetName) return false;

            if (((GooseOut)obj).m_strGooseId != m_strGooseId) return false;

            if (!(((GooseOut)obj).m_iTest == m_iTest)) return false;

            if (!(((GooseOut)obj).m_uiConfRev == m_uiConfRev)) return false;

            if (!(((GooseOut)obj).m_usQuality == m_usQuality)) return false;

            if (!(((GooseOut)obj).m_iNdsCom == m_iNdsCom)) return false;

            if (!(((GooseOut)obj).m_iEnableStructures == m_iEnableStructures)) return false;

            // Both tables must hold at least MaxOutContNum entries; the comparison stops at the
            // first differing contact.
            for (byte i = 0; i < Constants.MaxOutContNum; i++)
            {
                if (!(((GooseOut)obj).m_arrContType[i] == m_arrContType[i])) return false;
            }

            if (!(((GooseOut)obj).m_iStValPos == m_iStValPos)) return false;

            if (!(((GooseOut)obj).m_iQualityPos == m_iQualityPos)) return false;

            if (!(((GooseOut)obj).m_iUTCPos == m_iUTCPos)) return false;

            if (!(((GooseOut)obj).m_usMinTime == m_usMinTime)) return false;

            if (!(((GooseOut)obj).m_usMaxTime == m_usMaxTime)) return false;

            if (!(((GooseOut)obj).m_usMulti == m_usMulti)) return false;

            return true;
        }
        // переопределение операции получения хэша объекта
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        // переопределение логической операции равно
        public static bool operator ==(GooseOut val1, GooseOut val2)
        {
            // Either side may be null; two nulls compare equal.
            return object.Equals(val1, val2);
        }
        // переопределение логической операции не равно
        public static bool operator !=(GooseOut val1, GooseOut val2)
        {
            // object.Equals returns true for the same reference or two nulls and false when only
            // one side is null. Otherwise it calls the overridden Equals, so this returns its
            // negation.
            return !object.Equals(val1, val2);
        }
        /// <summary>
        /// флаг, разрешающий работу Goose - передатчика
        /// </summary>
        public bool m_boEnable;
        /// <summary>
        /// номер используемого порта
        /// </summary>
        public byte m_byPortNum;
        /// <summary>
        /// имя ИЭУ
        /// </summary>
        public string m_strIEDname;
        /// <summary>
        /// имя Goose - передатчика
        /// </summary>
        public string m_strLDevice;
        /// <summary>
        /// MAC-адрес
        /// </summary>
        public string m_strMacAdress;
        /// <summary>
        /// значение приоритета для VLAN
        /// </summary>
        public byte m_byVLanPriority;
        /// <summary>
        /// идентификатор VLAN
        /// </summary>
        public UInt16 m_usVLanId;
        /// <summary>
        /// имя блока контроля
        /// </summary>
        public string m_strCBName;

        /// <summary>
        /// The numeric APPID, written as the APPID entry under Address; it is separate from the
        /// string m_strGooseId written as the appID attribute.
        /// </summary>
        public UInt16 m_usAppId;
        /// <summary>
        /// имя набора данных
        /// </summary>
        public string m_strDatSetName;

        /// <summary>
        /// идентификатор Goose
        /// </summary>
        public string m_strGooseId;
        /// <summary>
        /// These four values are stored and written back as the Test, confRev, Quality and NdsCom
        /// attributes without further checks.
        /// </summary>
        public int m_iTest;
        public uint m_uiConfRev;
        public ushort m_usQuality;
        public int m_iNdsCom;

        /// <summary>
        /// Stored and written back as the EnableStructures attribute; its default is 0.
        /// </summary>
        public int m_iEnableStructures;

        /// <summary>
        /// Contact types by zero-based contact index: 0 means not selected, 1 is written as an
        /// SPCSO entry and 2 as a DPCSO entry. Other values count as selected in IsSelectAnyContact
        /// but are omitted from the XML.
        /// </summary>
        public byte[] m_arrContType;
        /// <summary>
        /// These three values are written back as the stValPos, QualityPos and UTCPos attributes.
        /// </summary>
        public int m_iStValPos;
        public int m_iQualityPos;
        public int m_iUTCPos;

        // высота импульса (обычно однотипно для всех GOOSE)
        public UInt16 m_usMinTime;

        // длительность импульса (обычно однотипна для всех GOOSE)
        public UInt16 m_usMaxTime;

        // множитель для таймера (обычно однотипен для всех GOOSE)
        public UInt16 m_usMulti;

        /// <summary>
        /// Set only by the XML constructor, when at least one FCDA carried both ContNum and
        /// ContType; later edits to the table do not update it.
        /// </summary>
        public bool m_boSelectContacts;
        /// <summary>
        /// Set only by the XML constructor, when any FCDA read has ContType 2.
        /// </summary>
        public bool m_boDP;
        /// <summary>
        /// флаг, определающий выбран ли хотя бы один контакт
        /// </summary>
        public bool IsSelectAnyContact
        {
            get
            {
                // Computed from the current table on each call, so unlike m_boSelectContacts it
                // reflects later edits. It is true as soon as any entry is nonzero.
                for (byte i = 0; i < Constants.MaxOutContNum; i++)
                {
                    if (m_arrContType[i] > 0)
                        return true;
                }
                return false;
            }
        }

    }
}

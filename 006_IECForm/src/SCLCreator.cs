/*
 * Produces an SCL configuration file: it loads an XML template from the application folder, fills
 * it with values from an input XML document, and saves it under the name given to the constructor.
 * A public Create method first checks that the template exists. LoadXML then parses the template
 * and binds the prefix def to its default namespace. After that, a fixed chain of private steps
 * writes the IED name, the network address, the GOOSE publishing blocks (CID only), the
 * control-object entries and the matching data-type entries. Each step returns false on failure,
 * usually after showing its own error box, and the chain stops at the first false, so nothing is
 * saved. The steps share the loaded output document, the namespace manager and the active IED name
 * set early in the chain.
 */
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Windows.Forms;
using System.IO;
using System.Xml.XPath;

 
namespace IECForm
{
    /// <summary>
    /// Each Create call reloads the template, so an instance can be run again. The private steps
    /// depend on fields that are set only by LoadXML and SetIEDName.
    /// </summary>
    class SCLCreator
    {
        #region ' Enums '

        /// <summary>
        /// Selects which data attribute GetFCDA writes: stVal maps to daName stVal, qVal to q and
        /// utcVal to t. Call sites cast the values to int.
        /// </summary>
        private enum daType
        {
            stVal = 0,
            qVal,
            utcVal
        }

        #endregion

        #region ' Fields '

        /// <summary>
        /// Output path, used only by the final Save once every step has succeeded.
        /// </summary>
        string m_strOutFileName;
        /// <summary>
        /// Template path, fixed in the constructor relative to the application's startup folder.
        /// </summary>
        string m_strTemplateFileName;
        /// <summary>
        /// Set by SetIEDName from the input, or to the fallback RET_001. SetGSEParameters and
        /// GetDatasetNames filter input IED elements by it, so it must be set before they run.
        /// </summary>
        string m_strActiveIedName;
        /// <summary>
        /// Input data. It is queried with unprefixed names, so its elements are expected in no
        /// namespace.
        /// </summary>
        XDocument inXml;
        /// <summary>
        /// Template document being edited; null until LoadXML runs.
        /// </summary>
        XDocument outXML;
        XElement rootInXml;
        XElement rootOutXml;
        /// <summary>
        /// Default namespace of the template root. Every new output element is created in it so
        /// that it sits in the same namespace as the template's own elements.
        /// </summary>
        XNamespace defNS;
        /// <summary>
        /// Maps the prefix def to defNS. XPath 1.0 cannot match default-namespace elements by
        /// unprefixed name, which is why every query on the output uses def:.
        /// </summary>
        XmlNamespaceManager defNSman;

        #endregion

        #region ' Constructors '

        /// <summary>
        /// Only stores the inputs and does not read the template, so a missing template goes
        /// unnoticed until a Create method checks for it.
        /// </summary>
        public SCLCreator(XDocument dataXmlFile, string SCLfileName)
        {
            inXml = dataXmlFile;
            rootInXml = inXml.Root;

            m_strOutFileName = SCLfileName;
            m_strTemplateFileName = Application.StartupPath + @"\Html_61850\CIDTemplate.xml";
        }

        #endregion

        #region ' Properties '
        /// <summary>
        /// Проверка существования файла шаблона
        /// </summary>
        private bool IsExistTemplateFile
        {
            // Shows an error box as a side effect when the file is missing, so callers return
            // false without a second message.
            get
            {
                if (File.Exists(m_strTemplateFileName))
                    return true;
                else
                {
                    MessageBox.Show($"Ошибка открытия файла шаблона: {m_strTemplateFileName}", "Внимание!",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
        }
        #endregion

        #region ' Methods '
        /// <summary>
        /// Запись IED имени
        /// </summary>
        private bool SetIEDName()
        {
            try
            {
                // A missing GOOSEOut element makes this line throw, and the catch turns that into
                // an error box and false. A missing IEDname attribute falls back to RET_001
                // instead.
                XAttribute relAtt = rootInXml.Element("GOOSEOut").Attribute("IEDname");
                m_strActiveIedName = (relAtt != null) ? relAtt.Value : "RET_001";
                // The same name goes to the ConnectedAP reference and to the IED element, so the
                // communication section refers to this IED. Only the first ConnectedAP found is
                // changed.
                rootOutXml.XPathSelectElement("def:Communication//def:ConnectedAP", defNSman).SetAttributeValue("iedName", m_strActiveIedName);
                rootOutXml.Element(defNS + "IED").SetAttributeValue("name", m_strActiveIedName);
                return true;
            }
            catch 
            {
                MessageBox.Show("Ошибка создания файла.", "Внимание!");
                return false;
            }
        }

        /// <summary>
        /// Запись IP
        /// </summary>
        private bool SetIp()
        {
            try
            {
                // A missing Ret61850 element throws and fails the step, while a missing IP
                // attribute uses a fixed default. SetSubnet and SetGateway follow the same
                // pattern.
                XAttribute relAtt = rootInXml.Element("Ret61850").Attribute("IP");
                string strVal = (relAtt != null) ? relAtt.Value : "192.168.0.15";

                // First P of type IP under the Address of the first ConnectedAP. If the template
                // lacks it, the Value assignment below throws into the catch.
                XElement node = rootOutXml.XPathSelectElement("def:Communication//def:ConnectedAP/def:Address/def:P[@type='IP']", defNSman);

                node.Value = strVal;

                return true;
            }
            catch 
            {
                MessageBox.Show("Ошибка создания файла.", "Внимание!");
                return false;
            }
        }

        /// <summary>
        /// Запись маски
        /// </summary>
        private bool SetSubnet()
        {
            try
            {
                // Same rules as SetIp, with the subnet attribute and its own default.
                XAttribute relAtt = rootInXml.Element("Ret61850").Attribute("SUBNET");
                string strVal = (relAtt != null) ? relAtt.Value : "255.255.255.0";

                XElement node = rootOutXml.XPathSelectElement("def:Communication//def:ConnectedAP/def:Address/def:P[@type='IP-SUBNET']", defNSman);

                node.Value = strVal;

                return true;
            }
            catch 
            {
                MessageBox.Show("Ошибка создания файла.", "Внимание!");
                return false;
            }
        }

        /// <summary>
        /// Запись шлюза
        /// </summary>
        private bool SetGateway()
        {
            try
            {
                // Same rules as SetIp, with the gateway attribute and its own default.
                XAttribute relAtt = rootInXml.Element("Ret61850").Attribute("GATEWAY");
                string strVal = (relAtt != null) ? relAtt.Value : "192.168.0.1";

                XElement node = rootOutXml.XPathSelectElement("def:Communication//def:ConnectedAP/def:Address/def:P[@type='IP-GATEWAY']", defNSman);

                node.Value = strVal;

                return true;
            }
            catch 
            {
                MessageBox.Show("Ошибка создания файла.", "Внимание!");
                return false;
            }
        }
  
        /// <summary>
        /// Запись IP адресов
        /// </summary>
        private bool SetIpAddress()
        {
            // The three writes run in order and stop at the first failure; each one already shows
            // its own error box.
            if (!SetIp())
                return false;

            if (!SetSubnet())
                return false;

            if (!SetGateway())
                return false;

            return true;
        }

        /// <summary>
        /// Получение значения AppID (4 символа)
        /// </summary>
        /// <returns>Значение AppID</returns>
        private string GetAppId(string id)
        {
            try
            {
                UInt16 val;

                // Parses the text as decimal. Null, non-numeric, negative or above-65535 text
                // leaves val at 0.
                if (!UInt16.TryParse(id, out val))
                    val = 0;

                // Formats as four upper-case hex digits: 300 gives 012C, 4096 gives 1000, and
                // unparsable text gives 0000.
                return $"{val:X4}";
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Создание элемента GSE
        /// </summary>
        private bool SetGSE(XElement elIn, XElement elOut)
        {
            try
            {
                // Reads the publishing address from the input GSEControl's Address child. A
                // missing Address, P, MinTime, MaxTime or name attribute throws, which shows an
                // error box and returns false.
                XElement address = elIn.Element("Address");
                XName gseElName = defNS + "GSE";
                // P elements are matched by a substring of their type attribute. Only APPID is
                // reformatted, through GetAppId; MAC, VLAN-ID and VLAN-PRIORITY are copied as
                // text. MinTime and MaxTime get unit s with multiplier m, that is milliseconds.
                XElement gseEl = new XElement(gseElName,
                    //при создании файла всегда ldInst="CTRL"
                    new XAttribute("ldInst", "CTRL"),
                    new XAttribute("cbName", elIn.Attribute("name").Value),
                    new XElement(defNS + "Address",
                        new XElement(defNS + "P", new XAttribute("type", "MAC-Address"), address.XPathSelectElement("P[contains(@type, 'MAC-Address')]").Value),
                        new XElement(defNS + "P", new XAttribute("type", "VLAN-ID"), address.XPathSelectElement("P[contains(@type, 'VLAN-ID')]").Value),
                        new XElement(defNS + "P", new XAttribute("type", "VLAN-PRIORITY"), address.XPathSelectElement("P[contains(@type, 'VLAN-PRIORITY')]").Value),
                        new XElement(defNS + "P", new XAttribute("type", "APPID"), GetAppId(address.XPathSelectElement("P[contains(@type, 'APPID')]").Value))
                        ),
                    new XElement(defNS + "MinTime", new XAttribute("unit", "s"), new XAttribute("multiplier", "m"), elIn.Element("MinTime").Value),
                    new XElement(defNS + "MaxTime", new XAttribute("unit", "s"), new XAttribute("multiplier", "m"), elIn.Element("MaxTime").Value)
                    );

                // Appended after any GSE already in the ConnectedAP. Because SetGSEParameters
                // walks its inputs in reverse, the GSE elements end up in reverse input order.
                elOut.Add(gseEl);

                return true;
            }
            catch
            {
                MessageBox.Show("Ошибка создания файла.", "Внимание!");
                return false;
            }
        }

        
        /// <summary>
        /// Создание элемента FCDA
        /// </summary>
        private bool GetFCDA(int type, XElement elIn, out XElement elOut)
        {
            try
            {
                // Every FCDA points at GGIO1 with prefix TEST in CTRL, with functional constraint
                // ST. Only doName comes from the input element; if that attribute is missing, the
                // line throws into the catch.
                elOut = new XElement(defNS + "FCDA",
                    new XAttribute("fc", "ST"),
                    //при создании файла всегда ldInst="CTRL" и prefix="TEST"
                    new XAttribute("ldInst", "CTRL"),
                    new XAttribute("prefix", "TEST"),
                    new XAttribute("lnClass", "GGIO"),
                    new XAttribute("lnInst", "1"),
                    new XAttribute("doName", elIn.Attribute("doName").Value)
                    );

                // daName is the only value that differs between the up to three FCDAs built for
                // one input entry.
                switch (type)
                {
                    case (int)daType.stVal:
                        elOut.SetAttributeValue("daName", "stVal");
                        break;

                    case (int)daType.qVal:
                        elOut.SetAttributeValue("daName", "q");
                        break;

                    case (int)daType.utcVal:
                        elOut.SetAttributeValue("daName", "t");
                        break;
                }

                return true;
            }
            catch (Exception)
            {
                MessageBox.Show("Ошибка создания файла.", "Внимание!");
                elOut = null;
                return false;
            }
        }

        /// <summary>
        /// Создание элементов FCDA
        /// </summary>
        private bool SetFCDA(int stValPos, int qualPos, int UTCPos, XElement elIn, out List<XElement> elOut)
        {
            try
            {
                elOut = new List<XElement>();
                XElement el;

                // Positions 1 to 3 are scanned in order, and each kind whose position equals i is
                // added, so the positions decide the FCDA order. For example, stVal 1, q 2 and t 3
                // give stVal, q, t, while a q position of 0 leaves q out. Two kinds sharing a
                // position are both added in the order stVal, q, t, and a position above 3 is
                // never reached.
                for (int i = 1; i < 4; i++)
                {
                    if (i == stValPos)
                    {
                        if (!GetFCDA((int)daType.stVal, elIn, out el))
                        {
                            // On failure the partly built list is discarded and null is handed
                            // back.
                            elOut = null;
                            return false;
                        }
                        elOut.Add(el);
                    }

                    if (i == qualPos)
                    {
                        if (!GetFCDA((int)daType.qVal, elIn, out el))
                        {
                            elOut = null;
                            return false;
                        }
                        elOut.Add(el);
                    }

                    if (i == UTCPos)
                    {
                        if (!GetFCDA((int)daType.utcVal, elIn, out el))
                        {
                            elOut = null;
                            return false;
                        }
                        elOut.Add(el);
                    }
                }

                return true;
            }
            catch
            {
                elOut = null;
                return false;
            }
        }

        /// <summary>
        /// Создание элемента DataSet
        /// </summary>
        private bool SetDataSet(XElement elGSEIn, XElement elOut)
        {
            try
            {
                XAttribute relAtt = elGSEIn.Attribute("stValPos");
                // stValPos is stored zero-based in the input and shifted to the one-based scheme
                // SetFCDA uses, so 0 becomes 1; without the attribute, stVal comes first. The
                // quality and UTC positions are used as given, and an absent attribute means 0,
                // which leaves that kind out.
                var stValPos = (relAtt == null) ? 1 : int.Parse(relAtt.Value) + 1;

                relAtt = elGSEIn.Attribute("QualityPos");
                var qualPos = (relAtt == null) ? 0 : int.Parse(relAtt.Value);

                relAtt = elGSEIn.Attribute("UTCPos");
                var UTCPos = (relAtt == null) ? 0 : int.Parse(relAtt.Value);
                
                XElement dataset = new XElement(defNS + "DataSet",
                    new XAttribute("name", elGSEIn.Attribute("datSet").Value)
                    );
                // Each input FCDA expands into the same pattern of stVal, q and t entries, all
                // using the positions read above.
                var relatedFCDAs = elGSEIn.XPathSelectElements("DataSet/FCDA");
                foreach (var relatedFCDA in relatedFCDAs)
                {
                    List<XElement> lstfcda;
                    if (!SetFCDA(stValPos, qualPos, UTCPos, relatedFCDA, out lstfcda))
                    {
                        MessageBox.Show("Ошибка создания файла.", "Внимание!");
                        return false;
                    }

                    foreach (var fcda in lstfcda)
                        dataset.Add(fcda);
                }

                // Inserted as the first child of LN0. Combined with the reversed loop in
                // SetGSEParameters, this puts the DataSets in input order ahead of LN0's existing
                // children.
                elOut.AddFirst(dataset);

                return true;
            }
            catch
            {
                // A missing datSet attribute or a non-numeric position ends here: false is
                // returned without an error box, unlike most other steps.
                return false;
            }
        }

        /// <summary>
        /// Создание элемента GSEControl
        /// </summary>
        private bool SetGSEControl(XElement elIn, XElement elOut)
        {
            try
            {
                // Attributes are copied verbatim from the input element, and desc repeats the
                // name. Any missing attribute throws into the catch.
                XElement gseCtrl = new XElement(defNS + "GSEControl", 
                    new XAttribute("name", elIn.Attribute("name").Value),
                    new XAttribute("confRev", elIn.Attribute("confRev").Value),
                    new XAttribute("appID", elIn.Attribute("appID").Value),
                    new XAttribute("datSet", elIn.Attribute("datSet").Value),
                    new XAttribute("desc", elIn.Attribute("name").Value)
                    );

                // The leading // searches the whole output document, not just elOut. Inserting
                // before the first existing GSEControl keeps the controls together. With the
                // reversed loop, inputs A then B end up as A, B, followed by any controls that
                // were already there.
                var gseCtrls = elOut.XPathSelectElements("//def:GSEControl", defNSman);
                if (gseCtrls.Count() > 0)
                    gseCtrls.First().AddBeforeSelf(gseCtrl);
                else
                    elOut.Add(gseCtrl);

                return true;
            }
            catch
            {
                MessageBox.Show("Ошибка создания файла.", "Внимание!");
                return false;
            }
        }

        #region DPCSO

        /// <summary>
        /// Builds the single-point control object SPCSO&lt;num&gt;, whose ctlModel is status-only.
        /// </summary>
        private XElement GetSpDOI(int num)
        {
            try
            {
                XElement doi = new XElement(defNS + "DOI",
                    new XAttribute("name", "SPCSO" + num),
                    new XAttribute("desc", "ON/OFF (SP)"),
                    new XElement(defNS + "DAI",
                        new XAttribute("name", "ctlModel"),
                        new XElement(defNS + "Val", "status-only")
                        )
                    );

                return doi;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Appends SPCSO1 through SPCSO&lt;MaxOutContNum&gt; to the first LN of type TESTGGIO1
        /// anywhere in the output. A template without that LN fails the step, and a MaxOutContNum
        /// of zero adds nothing.
        /// </summary>
        private bool SetSPLN()
        {
            try
            {
                XElement el = rootOutXml.XPathSelectElement("//def:LN[@lnType='TESTGGIO1']", defNSman);
                if (el == null)
                {
                    MessageBox.Show("Ошибка создания файла.", "Внимание!");
                    return false;
                }

                for (int i = 0; i < Constants.MaxOutContNum; i++)
                {
                    XElement doi = GetSpDOI(i+1);
                    if (doi == null)
                        return false;

                    el.Add(doi);
                }

                return true;
            }
            catch
            {
                MessageBox.Show("Ошибка создания файла.", "Внимание!");
                return false;
            }
        }

        /// <summary>
        /// Double-point counterpart of GetSpDOI: the same shape, named DPCSO&lt;num&gt;.
        /// </summary>
        private XElement GetDpDOI(int num)
        {
            try
            {
                XElement doi = new XElement(defNS + "DOI",
                    new XAttribute("name", "DPCSO" + num),
                    new XAttribute("desc", "DP"),
                    new XElement(defNS + "DAI",
                        new XAttribute("name", "ctlModel"),
                        new XElement(defNS + "Val", "status-only")
                        )
                    );

                return doi;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Same as SetSPLN, but adds DPCSO entries to the TESTGGIO2 LN; numbering again starts at
        /// 1.
        /// </summary>
        private bool SetDPLN()
        {
            try
            {
                XElement el = rootOutXml.XPathSelectElement("//def:LN[@lnType='TESTGGIO2']", defNSman);
                if (el == null)
                {
                    MessageBox.Show("Ошибка создания файла.", "Внимание!");
                    return false;
                }

                for (int i = 0; i < Constants.MaxOutContNum; i++)
                {
                    XElement doi = GetDpDOI(i + 1);
                    if (doi == null)
                        return false;

                    el.Add(doi);
                }

                return true;
            }
            catch
            {
                MessageBox.Show("Ошибка создания файла.", "Внимание!");
                return false;
            }
        }

        /// <summary>
        /// Declares the data object SPCSO&lt;num&gt; with DO type mySPCSO_1, matching by name a DOI
        /// created by SetSPLN.
        /// </summary>
        private XElement GetSpDO(int num)
        {
            try
            {
                XElement el = new XElement(defNS + "DO",
                    new XAttribute("name", "SPCSO" + num),
                    new XAttribute("type", "mySPCSO_1")
                    );

                return el;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Adds the DO declarations to the TESTGGIO1 LNodeType in DataTypeTemplates. It uses the
        /// same count and numbering as SetSPLN, so each SPCSO instance there has a declared DO
        /// here.
        /// </summary>
        private bool SetSPLNodeType()
        {
            try
            {
                XElement el = rootOutXml.XPathSelectElement("//def:DataTypeTemplates/def:LNodeType[@id='TESTGGIO1']", defNSman);
                if (el == null)
                {
                    MessageBox.Show("Ошибка создания файла.", "Внимание!");
                    return false;
                }

                for (int i = 0; i < Constants.MaxOutContNum; i++)
                {
                    XElement doi = GetSpDO(i + 1);
                    if (doi == null)
                    {
                        MessageBox.Show("Ошибка создания файла.", "Внимание!");
                        return false;
                    }

                    el.Add(doi);
                }

                return true;
            }
            catch (Exception)
            {
                MessageBox.Show("Ошибка создания файла.", "Внимание!");
                return false;
            }
        }

        /// <summary>
        /// Declares DPCSO&lt;num&gt; with DO type myDPCSO_1, matching the DOIs from SetDPLN.
        /// </summary>
        private XElement GetDpDO(int num)
        {
            try
            {
                XElement el = new XElement(defNS + "DO",
                    new XAttribute("name", "DPCSO" + num),
                    new XAttribute("type", "myDPCSO_1")
                    );

                return el;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Counterpart of SetSPLNodeType for the TESTGGIO2 LNodeType and the DPCSO entries.
        /// </summary>
        private bool SetDPLNodeType()
        {
            try
            {
                XElement el = rootOutXml.XPathSelectElement("//def:DataTypeTemplates/def:LNodeType[@id='TESTGGIO2']", defNSman);
                if (el == null)
                {
                    MessageBox.Show("Ошибка создания файла.", "Внимание!");
                    return false;
                }

                for (int i = 0; i < Constants.MaxOutContNum; i++)
                {
                    XElement doi = GetDpDO(i + 1);
                    if (doi == null)
                    {
                        MessageBox.Show("Ошибка создания файла.", "Внимание!");
                        return false;
                    }

                    el.Add(doi);
                }

                return true;
            }
            catch (Exception)
            {
                MessageBox.Show("Ошибка создания файла.", "Внимание!");
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Requires an LNodeType with id LLN0_CTRL directly under DataTypeTemplates, but only as a
        /// check; it is not modified. It then extends the two GGIO type definitions, single-point
        /// before double-point.
        /// </summary>
        private bool SetDTtemplates()
        {
            try
            {
                XElement el = rootOutXml.XPathSelectElement("def:DataTypeTemplates/def:LNodeType[@id='LLN0_CTRL']", defNSman);
                if (el == null)
                {
                    MessageBox.Show("Ошибка создания файла.", "Внимание!");
                    return false;
                }

                if (!SetSPLNodeType())
                    return false;

                if (!SetDPLNodeType())
                    return false;

                return true;
            }
            catch
            {
                MessageBox.Show("Ошибка создания файла.", "Внимание!");
                return false;
            }
        }

        /// <summary>
        /// Добавление GSE параметров
        /// </summary>
        private bool SetGSEParameters()
        {
            try
            {
                // Output targets: GSE elements go into the first ConnectedAP, and DataSets and
                // GSEControls go into the first LN0 of an LDevice in the IED.
                XElement elConnectedAp = rootOutXml.XPathSelectElement("def:Communication//def:ConnectedAP", defNSman);
                XElement elLn0 = rootOutXml.XPathSelectElement("def:IED//def:LDevice/def:LN0", defNSman);
                // Picks only enabled GSEControls of enabled GOOSEOut blocks whose IED name equals
                // the one chosen by SetIEDName, so that step must run first. The name is placed
                // inside single quotes, so a name containing an apostrophe makes the expression
                // invalid and the step returns false.
                var GSEs = rootInXml.XPathSelectElements("GOOSEOut[@Enable='true']/IED[@name='" + m_strActiveIedName + "']/GSEControl[@Enable='true']");

                // Walked in reverse because DataSets are prepended and GSEControls are inserted
                // before the first existing one. Reversing gives input order for those two, while
                // the appended GSE elements come out reversed.
                foreach (var GSE in GSEs.Reverse())
                {
                    //GSE
                    if (!SetGSE(GSE, elConnectedAp))
                        return false;

                    //DataSet
                    if (!SetDataSet(GSE, elLn0))
                        return false;

                    //GSEControl
                    if (!SetGSEControl(GSE, elLn0))
                        return false;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Collects the datSet value of every GSEControl under the active IED, without the Enable
        /// filters that SetGSEParameters applies. It returns false with a null array when there are
        /// none; a GSEControl lacking datSet throws and shows an error box.
        /// </summary>
        private bool GetDatasetNames(out string[] arrDSNames)
        {
            try
            {
                arrDSNames = null;

                var GSEs = rootInXml.XPathSelectElements("GOOSEOut/IED[@name='" + m_strActiveIedName + "']/GSEControl", defNSman);

                if (GSEs.Count() < 1)
                    return false;

                ArrayList arrTemp = new ArrayList();
                foreach (var GSE in GSEs)
                {
                    arrTemp.Add(GSE.Attribute("datSet").Value);
                }

                // Converts the untyped list to string[], keeping input order and duplicates.
                arrDSNames = (string[])arrTemp.ToArray(typeof(string));

                return true;
            }
            catch
            {
                arrDSNames = null;
                MessageBox.Show("Ошибка создания файла.", "Внимание!");
                return false;
            }
        }

        /// <summary>
        /// Загрузка XML-файла
        /// </summary>
        public bool LoadXML()
        {
            try
            {
                // The template is parsed twice: once into the editable document, and once through
                // an XmlReader whose NameTable backs the namespace manager.
                outXML = XDocument.Load(m_strTemplateFileName);
                rootOutXml = outXML.Root;
                XmlReader rdr = XmlReader.Create(m_strTemplateFileName);
                var emptyElement = XElement.Load(rdr);
                XmlNameTable nt = rdr.NameTable;

                defNS = rootOutXml.GetDefaultNamespace();
                defNSman = new XmlNamespaceManager(nt);
                defNSman.AddNamespace("def", defNS.NamespaceName);

                return true;
            }
            catch
            {
                // Any read or parse error returns false here, and the caller shows the message.
                return false;
            }
        }

        /// <summary>
        /// Создание ICD-файла
        /// </summary>
        public bool CreateICDFile()
        {
            // Builds the file without GOOSE data: the same chain as CreateCIDFile minus
            // SetGSEParameters. The existence check shows its own error box.
            if (!IsExistTemplateFile)
                return false;

            // Each step reports its own error, so a false just ends the chain, and the output is
            // saved only after every step succeeds. An exception from saving lands in the catch,
            // which returns false without a message.
            try
            {
                //загрузка XML-файла шаблона
                if (!LoadXML())
                {
                    MessageBox.Show("Ошибка создания файла.", "Внимание!");
                    return false;
                }

                //Запись IED имени
                if (!SetIEDName())
                    return false;

                //Запись IP адресов
                if (!SetIpAddress())
                    return false;

                //Определение сигналов задания
                if (!SetSPLN())
                    return false;

                //Определение сигналов обратной связи
                if (!SetDPLN())
                    return false;

                //Запись шаблонов
                if (!SetDTtemplates())
                    return false;

                //Сохранение xml
                outXML.Save(m_strOutFileName);

                //сообшение об успешном экспорте
                MessageBox.Show("Данные успешно экспортированы!", "Внимание!");

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Создание CID-файла
        /// </summary>
        public bool CreateCIDFile()
        {
            // Full chain. SetIEDName runs before SetGSEParameters because the GOOSE selection
            // filters by the IED name it sets. The two LN steps add instances, and SetDTtemplates
            // then adds their matching type definitions.
            if (!IsExistTemplateFile)
                return false;

            try
            {
                //загрузка XML-файла шаблона
                if (!LoadXML())
                {
                    MessageBox.Show("Ошибка создания файла.", "Внимание!");
                    return false;
                }

                //Запись IED имени
                if (!SetIEDName())
                    return false;

                //Запись IP адресов
                if (!SetIpAddress())
                    return false;

                //Запись GSE параметров
                if (!SetGSEParameters())
                    return false;

                //Определение сигналов задания
                if (!SetSPLN())
                    return false;

                //Определение сигналов обратной связи
                if (!SetDPLN())
                    return false;

                //Запись шаблонов
                if (!SetDTtemplates())
                    return false;

                //Сохранение xml
                outXML.Save(m_strOutFileName);

                //сообшение об успешном экспорте
                MessageBox.Show("Данные успешно экспортированы!", "Внимание!");

                return true;
            }
            catch
            {
                return false;
            }
        }
        
        #endregion
    }
}

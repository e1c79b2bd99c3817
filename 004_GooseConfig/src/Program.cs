/*
 * Builds GOOSE configuration XML from a TreeView whose nodes are GooseConfigForm.GooseNode items,
 * and reads GSE control settings back into GooseConfigForm.GooseValues. Main opens GooseConfigForm
 * with an empty element. The first CreateXML builds a whole document with a fixed header and one
 * GSEControl taken from the tree's first root node. The second copies a supplied GSEControl
 * template once per root node and overwrites its per-block fields. Both fill DataSet through
 * RekursRunLists and rely on the same ValsList positions and on Address/P entries ordered MAC,
 * VLAN-ID, VLAN-PRIORITY, APPID, with In holding only MAC and APPID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Security.Permissions;
using System.Security;
using GooseView;
using Resources=GooseConfig.Properties.Resources;

namespace GooseConfig
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            
            // An empty element named ds is handed to the form as its input element; the other two
            // arguments are passed as they stand.
            XElement InXelem=new XElement("ds");
            Application.Run(new GooseConfigForm(InXelem, "RET_00012", true));

        }
    }
    #region Классы, используемые в работе

        #region Класс Параметры голова XElement
    /// <summary>
    /// Has no fields, so one instance can be reused for any number of CreateXML and ReadX calls.
    /// </summary>
    class Xelementc
        {
        /// <summary>
        /// Метод создающий XElement
        /// </summary>
        /// <param name="GooseTree">Дерево конфигурации</param>
        /// <param name="in_out_param">Входящее или нет(IN/OUT)</param>
        /// <returns>возвращает XDocument</returns>
        public XDocument CreateXML(TreeView GooseTree, string in_out_param)
            {
            XDeclaration Familyw = new XDeclaration("1.0", "utf-8", "yes");            

           // The header elements and their attribute values are fixed literals. Only GOOSEIn gets
           // content from the tree below, and GOOSEIn, GOOSEOut, SVIn and SVOut sit directly under
           // Root, after Parameters.
           XDocument XDok = new XDocument(Familyw, 
           new object[]{   
               new XElement("Root",
                   new XElement("ProductID", new XAttribute("Product", "XML Active Retom"),
                       new XAttribute("Copyright","© Northwind Labs 2005"),
                       new XAttribute("Ver","1.0")),
                   new XElement("RetomConfig", new XAttribute("Type", "Retom51"),
                       new XAttribute("InContactsNum", "8"),
                       new XAttribute("OutContactsNum", "4"),
                       new XAttribute("Imax", "20,0"),
                       new XAttribute("RetomImax", "20,0")),
                   new XElement("Ret61850", new XAttribute("Number", "1"),
                       new XAttribute("MAC", "00:00:00:00:00:00"),
                       new XAttribute("MACComp", "00:00:00:00:00:00"),
                       new XAttribute("IP", "0.0.0.0"),
                       new XAttribute("SUBNET", "0.0.0.0"),
                       new XAttribute("GATEWAY", "0.0.0.0"),
                       new XAttribute("EthPortsCount", "4")),
                   new XElement("Parameters",
                       new XElement("NominalValues", 
                           new XAttribute("Freq", "50"),
                           new XElement("Pri",
                           new XAttribute("Ull","100000,00"),
                           new XAttribute("Uln","57735,00"),
                           new XAttribute("I","1000,00")),
                           new XElement("Sec",
                           new XAttribute("Ull","100,00"),
                           new XAttribute("Uln","57,735"),
                           new XAttribute("I","1,000"))),
                       new XElement("K",
                           new XAttribute("UlnUn","1,732"),
                           new XAttribute("IlnIn","1,000"))),
                       new XElement("GOOSEIn",
                           new XAttribute("Enable","true"),
                           new XAttribute("DoubleBitAsSP","true")),
                       new XElement("GOOSEOut",
                       new XAttribute("IEDname","RET_001"),
                       new XAttribute("Enable","true")),
                       new XElement("SVIn",
                       new XAttribute("Enable","true")),
                       new XElement("SVOut",
                       new XAttribute("Enable","true"))
               )
           }
            );

           XElement XEl_Goose = XDok.Element("Root").Element("GOOSEIn");

        // All values come from the first root node: ValsList[4] is written as Enable and
        // ValsList[2] as appID. The empty Address and DataSet children are created here so the
        // lookups below find them. If Nodes[0] is not a GooseNode, the cast throws
        // InvalidCastException.
        XEl_Goose.Add(new object[]
        {
            new XElement("IED",new XElement("Address")),
            new XElement("GSEControl", new XAttribute("Enable", ( (GooseConfigForm.GooseNode)( GooseTree.Nodes[0])).ValsList[4].Value),
        new XAttribute("name", "Control_DataSet1"),
           new XAttribute("appID", ((GooseConfigForm.GooseNode)(GooseTree.Nodes[0])).ValsList[2].Value),
        new XAttribute("datSet", "DataSet1"),
        new XAttribute("ldInst", "CTRL"),
        new XElement("Address"),
        new XElement("MinTime", 10),
        new XElement("MaxTime", 2000),
        new XElement("DataSet")

        )});
        XElement XEl6 = XDok.XPathSelectElement("//GOOSEIn/GSEControl");

        // Only Out adds confRev from ValsList[6]. The match is case-sensitive, so a value such as
        // out gets no confRev here but still takes the four-entry Address branch below.
        if (in_out_param == "Out")
            {
            XEl6.Add(new XAttribute("confRev", ( (GooseConfigForm.GooseNode)(GooseTree.Nodes[0])).ValsList[6].Value));
            }
            // Walks the children of the root's first child into DataSet; that first child itself
            // is not written. A root node with no children throws ArgumentOutOfRangeException.
            RekursRunLists( GooseTree.Nodes[0].Nodes[0], XEl6.Element("DataSet"));

            XElement XEl7 = XDok.XPathSelectElement("//GOOSEIn/GSEControl/Address");
            if (in_out_param == "In")
            {
                // In writes two P entries, MAC from ValsList[3] and then APPID from ValsList[2];
                // the MAC keeps its colons here, unlike in the second CreateXML.
                XEl7.Add(new object[]{new XElement("P",
            new XAttribute("type", "tP_MAC-Address"),
            ( (GooseConfigForm.GooseNode)(GooseTree.Nodes[0])).ValsList[3].Value),
        new XElement("P",
            new XAttribute("type", "tP_APPID"),
            ( (GooseConfigForm.GooseNode)(GooseTree.Nodes[0])).ValsList[2].Value)});

            }
            else
            {
                // Out writes four P entries in the order MAC, VLAN-ID (ValsList[9]), VLAN-PRIORITY
                // (ValsList[10]), APPID. The second CreateXML finds them by this position.
                XEl7.Add(new object[]{
                new XElement("P",
            new XAttribute("type", "tP_MAC-Address"),
            ( (GooseConfigForm.GooseNode)(GooseTree.Nodes[0])).ValsList[3].Value),
                new XElement("P",
            new XAttribute("type", "tP_VLAN-ID"),
            ( (GooseConfigForm.GooseNode)(GooseTree.Nodes[0])).ValsList[9].Value),
                new XElement("P",
            new XAttribute("type", "tP_VLAN-PRIORITY"),
            ( (GooseConfigForm.GooseNode)(GooseTree.Nodes[0])).ValsList[10].Value),
                new XElement("P",
            new XAttribute("type", "tP_APPID"),
            ( (GooseConfigForm.GooseNode)(GooseTree.Nodes[0])).ValsList[2].Value)
            });

            }



            return XDok;
            }
        /// <summary>
        /// Обход рекурсивно дерева
        /// </summary>
        /// <param name="TrNode">Дерево</param>
        /// <param name="XElem">XElement</param>
        private XElement RekursRunLists(TreeNode TrNode, XElement XElem)
            {
            XAttribute XatType;
            XAttribute XatContacts;
            XElement XElKid;
            // Depth-first: each child node becomes an element named by its ValsList[0], with type
            // and contacts attributes, and its own children are nested inside it. A ValsList[0]
            // that is not a valid XML name throws XmlException. The given XElem is returned
            // unchanged, so callers may ignore the result.
            foreach (TreeNode Tr1 in TrNode.Nodes)
                {
                // type is the text before the first space, e.g. Text "BOOLEAN stVal" gives
                // BOOLEAN; text with no space is used whole.
                XatType = new XAttribute("type", Tr1.Text.Split(' ')[0]);//(DstType)
                XatContacts = new XAttribute("contacts", ( (GooseConfigForm.GooseNode)( Tr1)).ValsList[1].Value);//Contacts
                XElKid = new XElement(( ( (GooseConfigForm.GooseNode)(Tr1)).ValsList[0].Value), XatType, XatContacts);
                XElem.Add(XElKid);
                RekursRunLists(Tr1, XElKid);
                }

            return XElem;
            }
        /// <summary>
        /// Создания XElement для xml файла из Дерева и xnl файла
        /// </summary>
        /// <param name="InXelement">входной XElement из RETOM</param>
        /// <param name="GooseTree">Дерево конфигурации</param>
        /// <param name="in_out_param">Входящий или Не входящий</param>
        /// <param name="IedName">Имя возбуждающего устройства</param>
        /// <returns>Возвращает XElement</returns>
        public XElement CreateXML(XElement InXelement,TreeView GooseTree, string in_out_param, string IedName)
            {
            // One IED element per root node is added under root. Every root node must be a
            // GooseNode with at least one child.
            XElement XElemDecl = new XElement("root");
            XElement XEl = null;
            for (int i = 0; i < GooseTree.Nodes.Count; i++)
                {
                // ValsList[5] of each root node names its IED.
                XEl = new XElement("IED",new XAttribute("name",( (GooseConfigForm.GooseNode)( GooseTree.Nodes[i])).ValsList[5].Value));
                XElemDecl.Add(XEl);
                // InXelement must hold a GSEControl child whose Address holds P entries in the
                // order the first CreateXML writes. Otherwise Element returns null and the next
                // line throws NullReferenceException.
                XEl.Add(InXelement);
                XElement XEl7 = XEl.Element("GSEControl").Element("Address");
                // The template holds the first block's settings, so each block writes its own.
                XEl.Element("GSEControl").SetAttributeValue("Enable", ( (GooseConfigForm.GooseNode)( GooseTree.Nodes[i])).ValsList[4].Value);
                XEl.Element("GSEControl").SetAttributeValue("appID", ( (GooseConfigForm.GooseNode)( GooseTree.Nodes[i])).ValsList[2].Value);
                if (in_out_param == "In")
                    {
                    // Colons in the MAC become dashes, e.g. 00:00:00:00:00:01 is written as
                    // 00-00-00-00-00-01. In both layouts the first P is MAC and the last is APPID.
                    XEl7.Element("P").SetValue(( (GooseConfigForm.GooseNode)( GooseTree.Nodes[i])).ValsList[3].Value.Replace(':', '-'));
                    XEl7.Elements("P").Last().SetValue(( (GooseConfigForm.GooseNode)( GooseTree.Nodes[i])).ValsList[2].Value);
                    // DataSet is added to IED beside GSEControl, not inside it as in the first
                    // CreateXML. Element then finds this new one because IED had none before.
                    XEl.Add(new XElement("DataSet"));
                    
                    RekursRunLists(GooseTree.Nodes[i].Nodes[0], XEl.Element("DataSet"));
                    }
                else
                    {
                    XEl7.Element("P").SetValue(( (GooseConfigForm.GooseNode)( GooseTree.Nodes[i])).ValsList[3].Value.Replace(':', '-'));
                    
                    XEl7.Elements("P").Last().SetValue(( (GooseConfigForm.GooseNode)( GooseTree.Nodes[i])).ValsList[2].Value);
                    XEl.Element("GSEControl").SetAttributeValue("confRev", ( (GooseConfigForm.GooseNode)( GooseTree.Nodes[i])).ValsList[6].Value);
                    // Positions 1 and 2 are VLAN-ID and VLAN-PRIORITY in the four-entry layout. A
                    // template with only the two In entries makes ElementAt(2) throw
                    // ArgumentOutOfRangeException.
                    XEl7.Elements("P").ElementAt(1).SetValue(( (GooseConfigForm.GooseNode)( GooseTree.Nodes[i])).ValsList[9].Value);
                    XEl7.Elements("P").ElementAt(2).SetValue(( (GooseConfigForm.GooseNode)( GooseTree.Nodes[i])).ValsList[10].Value);
                    XEl.Add(new XElement("DataSet"));
                    
                    RekursRunLists(GooseTree.Nodes[i].Nodes[0], XEl.Element("DataSet"));
                    }
                }



            return XElemDecl;
            }
        /// <summary>
        /// Считывание из XElement параметры: принадежности к входному или исходящему контакту, и IEDname удаленного устройства 
        /// </summary>
        /// <param name="gseCB">XElement</param>
        /// <param name="iedName">Имя устройства</param>
        /// <param name="in_out_param">Входящий или не входящий контакт</param>
        /// <returns>Возвращает значения структуру GooseValues</returns>
        public GooseConfigForm.GooseValues ReadX(XElement gseCB , string iedName, bool in_out_param)
            {
            // Any exception inside, such as a P element with no type attribute, makes the method
            // return null, so callers must check for null.
            try
                {
                GooseConfigForm.GooseValues gooch = new GooseConfigForm.GooseValues();

                gooch.IEDname = iedName;
                //структура значений из gseCB
                List<XAttribute> OspList = gseCB.Attributes().ToList<XAttribute>();

                // FindByName returns an empty string for a missing attribute, so absent fields
                // become empty strings, not null.
                gooch.Enabled = FindByName("Enable", OspList);
                gooch.Datasetname = FindByName("name", OspList);
                gooch.ConfigurationRevision = FindByName("confRev", OspList);
                gooch.ApplicationId = FindByName("appID", OspList);
                gooch.Ld = FindByName("ldInst", OspList);
                // Test is read only when in_out_param is false.
                if (in_out_param != true)
                    gooch.Test = FindByName("Test", OspList);


                //структура значений из gseAdress               
                IEnumerable<XElement> Adrivall = gseCB.XPathSelectElements("Address/P");//<--Выборка по пути Address
                List<XElement> Adrivall_lst = Adrivall.ToList<XElement>();


                // Matching uses Contains, so VLAN-ID matches a type of tP_VLAN-ID.
                gooch.VlanId = FindByAttsInElems("type", "VLAN-ID", Adrivall_lst);//Найти значение P атрибут которого 
                gooch.Priority = FindByAttsInElems("type", "VLAN-PRIORITY", Adrivall_lst);


                // Dashes turn back into colons, undoing the form the second CreateXML writes.
                gooch.MacAddress = FindByAttsInElems("type", "MAC-Address", Adrivall_lst).Replace("-", ":");
                // This overwrites the appID attribute read above. If no P has an APPID type the
                // result is empty and then becomes 0, so appID="3" with no APPID entry ends as
                // "0".
                gooch.ApplicationId = FindByAttsInElems("type", "APPID", Adrivall_lst);

                if (gooch.ApplicationId == "")
                    gooch.ApplicationId = "0";



                return gooch;
                }
            catch  
                {
                return null;
                }
            
            
            }
        #endregion

        #region Методы поиска по имени и списку на вход


        /// <summary>
        /// Scans every attribute, and when several match, the last one wins. The string is compared
        /// as an XName, so a namespaced attribute does not match a bare local name.
        /// </summary>
        public string FindByName(string NameToFind, List<XAttribute> List)
        {
        string val = "";
        foreach ( XAttribute Xatrbt in List)
            {
            if ( Xatrbt.Name == NameToFind)
                {
                val = Xatrbt.Value;
                }
            }
        return val;
        }

        /// <summary>
        /// Returns the value of the last element whose AttName attribute contains AttVal, or an
        /// empty string when none matches. An element lacking AttName throws
        /// NullReferenceException.
        /// </summary>
        public string FindByAttsInElems(string AttName, string AttVal/*attribute name-"type"  value="tP_VLAN-ID" */, List<XElement> List)
        {
        string val = "";
        foreach ( XElement Xel in List)
            {
            if ( Xel.Attribute(AttName).Value.Contains(AttVal))
                {
                val = Xel.Value;
                }
            }
        return val;
        }
        #endregion methods

    }
    #endregion



}

/*
 * Builds an editable tree of GOOSE control blocks and their data sets, filled either from
 * GSEControl elements in XML or from frames exported by GooseViewForm, and saves it back to XML.
 * Each top-level node is one block whose ValsList holds its parameters. Its single "DataSet" child
 * holds the entries, each with a ValsList of (name, contacts). Selecting a node copies its
 * ValsList into ValuesGrid, and editing a row writes back to the same list index, so row order and
 * list order must stay aligned. Saving calls xelementc twice, first for a document and then with
 * that document's first GOOSEIn/GSEControl as a template.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.XPath;
using GooseView;
using Resources = GooseConfig.Properties.Resources;

namespace GooseConfig
{
    /// <summary>
    /// Редактор конфигурации GOOSE: дерево блоков управления и их наборов данных
    /// </summary>
    public partial class GooseConfigForm : Form
    {
        /// <summary>
        /// Узел дерева со списком параметров (имя, значение)
        /// </summary>
        public class GooseNode : TreeNode
        {
            /// <summary>
            /// Ordered list: grid row i shows and edits entry i. For data-set entries, index 0 must
            /// be the name and index 1 the contacts, because ValuesGrid_CellEndEdit reads those
            /// positions.
            /// </summary>
            public List<KeyValuePair<string, string>> ValsList = new List<KeyValuePair<string, string>>();

            public GooseNode(string text, int image) : base(text, image, image)
            {
            }
        }

        /// <summary>
        /// Параметры блока управления GOOSE
        /// </summary>
        public class GooseValues
        {
            /// <summary>
            /// Values are kept as text, as read or as cut from export strings. CreateGooseNode
            /// turns any null into an empty string.
            /// </summary>
            public string IEDname;
            public string Enabled;
            public string Datasetname;
            public string ConfigurationRevision;
            public string ApplicationId;
            public string Ld;
            public string Test;
            public string VlanId;
            public string Priority;
            public string MacAddress;
            public string GoID;
        }

        // индексы картинок imageList1
        const int GooseImage = 0, DSImage = 1, DS2Image = 2, DAImage = 3, DA1Image = 4;

        /// <summary>
        /// Shared by loading (ReadX) and saving (CreateXML).
        /// </summary>
        Xelementc xelementc = new Xelementc();
        string IedName;
        /// <summary>
        /// Either "In" or "Out". It is shown in the title and passed to both CreateXML calls.
        /// </summary>
        string in_out_param;
        bool In;

        /// <param name="InXelem">входная конфигурация (элементы GSEControl)</param>
        /// <param name="iedName">имя собственного устройства</param>
        /// <param name="in_out">true - входящие GOOSE, false - исходящие</param>
        public GooseConfigForm(XElement InXelem, string iedName, bool in_out)
        {
            InitializeComponent();
            // Images are added in this order so that their indices match GooseImage through
            // DA1Image.
            imageList1.Images.Add(Resources.GooseIco);
            imageList1.Images.Add(Resources.DSico);
            imageList1.Images.Add(Resources.DSico2);
            imageList1.Images.Add(Resources.DAico);
            imageList1.Images.Add(Resources.DA1ico);
            IedName = iedName;
            In = in_out;
            in_out_param = in_out ? "In" : "Out";
            Text = string.Format("GOOSE {0}: {1}", in_out_param, IedName);
            LoadXml(InXelem);
        }

        /// <summary>
        /// Заполнение дерева из GSEControl элементов
        /// </summary>
        private void LoadXml(XElement Xelem)
        {
            foreach (XElement gse in Xelem.Descendants("GSEControl").ToList())
            {
                // Uses the parent element's name attribute, or this device's own name when the
                // attribute is absent.
                XAttribute name = gse.Parent.Attribute("name");
                GooseValues val = xelementc.ReadX(gse, name != null ? name.Value : IedName, In);
                // A null result from ReadX drops the block, and nothing is added for it.
                if (val == null)
                    continue;
                GooseNode node = CreateGooseNode(val);
                // набор данных записывается рядом с GSEControl (в IED) или внутри него
                XElement dataset = gse.Parent.Element("DataSet") ?? gse.Element("DataSet");
                if (dataset != null)
                    ReadDataSet(dataset, node.Nodes[0]);
                GooseTree.Nodes.Add(node);
            }
        }

        /// <summary>
        /// Mirrors the XML recursively: every child element becomes a node under TrNode. A missing
        /// type becomes "" and a missing contacts becomes "0".
        /// </summary>
        private void ReadDataSet(XElement XElem, TreeNode TrNode)
        {
            foreach (XElement el in XElem.Elements())
            {
                XAttribute type = el.Attribute("type");
                XAttribute contacts = el.Attribute("contacts");
                GooseNode node = CreateDataNode(type != null ? type.Value : "", el.Name.LocalName, contacts != null ? contacts.Value : "0");
                TrNode.Nodes.Add(node);
                ReadDataSet(el, node);
            }
        }

        /// <summary>
        /// Node text looks like "IED1 gcb01 APPID 3". The ValsList keys are added in a fixed order,
        /// which becomes the grid row order.
        /// </summary>
        private GooseNode CreateGooseNode(GooseValues val)
        {
            GooseNode node = new GooseNode(string.Format("{0} {1} APPID {2}", val.IEDname, val.Datasetname, val.ApplicationId), GooseImage);
            node.ValsList.Add(new KeyValuePair<string, string>("name", val.Datasetname ?? ""));
            node.ValsList.Add(new KeyValuePair<string, string>("ldInst", val.Ld ?? ""));
            node.ValsList.Add(new KeyValuePair<string, string>("APPID", val.ApplicationId ?? ""));
            node.ValsList.Add(new KeyValuePair<string, string>("MAC-Address", val.MacAddress ?? ""));
            node.ValsList.Add(new KeyValuePair<string, string>("Enable", val.Enabled ?? ""));
            node.ValsList.Add(new KeyValuePair<string, string>("IEDname", val.IEDname ?? ""));
            node.ValsList.Add(new KeyValuePair<string, string>("confRev", val.ConfigurationRevision ?? ""));
            node.ValsList.Add(new KeyValuePair<string, string>("Test", val.Test ?? ""));
            node.ValsList.Add(new KeyValuePair<string, string>("GoID", val.GoID ?? ""));
            node.ValsList.Add(new KeyValuePair<string, string>("VLAN-ID", val.VlanId ?? ""));
            node.ValsList.Add(new KeyValuePair<string, string>("VLAN-PRIORITY", val.Priority ?? ""));
            // Exactly one child is added, at index 0. LoadXml and AddFromExport fill it through
            // Nodes[0].
            node.Nodes.Add(new GooseNode("DataSet", DSImage));
            return node;
        }

        /// <summary>
        /// Элемент набора данных: текст узла начинается с типа, ValsList[0] - имя элемента XML, ValsList[1] - контакты
        /// </summary>
        private GooseNode CreateDataNode(string type, string name, string contacts)
        {
            // "Data" and "Array" always get DS2Image. Other types get DAImage when contacts is "0"
            // or empty, otherwise DA1Image. For example, type "boolean" with contacts "2" gives
            // DA1Image.
            bool complex = (type == "Data" || type == "Array");
            GooseNode node = new GooseNode(type + " " + name, complex ? DS2Image : (contacts == "0" || contacts == "" ? DAImage : DA1Image));
            node.ValsList.Add(new KeyValuePair<string, string>("name", name));
            node.ValsList.Add(new KeyValuePair<string, string>("contacts", contacts));
            return node;
        }

        /// <summary>
        /// Перенос выгруженных из GooseViewForm блоков в дерево
        /// </summary>
        private void AddFromExport(TreeView ExportTree)
        {
            // в выгрузке каждый повтор кадра; блок - один на издателя
            HashSet<string> publishers = new HashSet<string>();
            // Each top node is one captured frame. Its parts are looked up by node key: "goose",
            // "goosepdu", "appid", "destiantion", "vlan".
            foreach (TreeNode packet in ExportTree.Nodes)
            {
                TreeNode goose = packet.Nodes["goose"];
                TreeNode pdu = goose.Nodes["goosepdu"];
                string gocbref = TextValue(pdu.Nodes["gocbref"]);
                GooseValues val = new GooseValues
                {
                    // GoCBRef: <IED><LD>/LLN0$GO$<имя блока>
                    IEDname = gocbref.Split('/')[0],
                    Datasetname = gocbref.Substring(gocbref.LastIndexOf('$') + 1),
                    Enabled = "true",
                    Ld = "CTRL",
                    ApplicationId = TextValue(goose.Nodes["appid"]),
                    MacAddress = TextValue(packet.Nodes["destiantion"]).Replace('-', ':'),
                    ConfigurationRevision = TextValue(pdu.Nodes["confrev"]),
                    Test = TextValue(pdu.Nodes["test"]).ToLower(),
                    GoID = TextValue(pdu.Nodes["goid"]),
                    VlanId = "0",
                    Priority = "4"
                };
                // HashSet.Add returns false for a key it already holds. Only the first frame per
                // IED, block name, APPID and MAC adds a block.
                if (!publishers.Add(string.Join("|", val.IEDname, val.Datasetname, val.ApplicationId, val.MacAddress)))
                    continue;
                if (packet.Nodes["vlan"] != null)
                {
                    // "VLan: ID=5 Priority=4 CFI=False"
                    string[] vlan = packet.Nodes["vlan"].Text.Split(' ', '=');
                    // Splitting "VLan: ID=5 Priority=4 CFI=False" on space and '=' gives ["VLan:",
                    // "ID", "5", "Priority", "4", "CFI", "False"]. Index 2 is the ID and index 4
                    // the priority.
                    val.VlanId = vlan[2];
                    val.Priority = vlan[4];
                }
                GooseNode node = CreateGooseNode(val);
                // Restarts for each block. It is passed by ref so names stay unique across the
                // whole recursion within the block.
                int n = 0;
                // последний узел goosepdu - allData
                AddExportData(pdu.LastNode, node.Nodes[0], ref n);
                GooseTree.Nodes.Add(node);
            }
        }

        private void AddExportData(TreeNode ExportNode, TreeNode TrNode, ref int n)
        {
            foreach (TreeNode item in ExportNode.Nodes)
            {
                // тип - текст до двоеточия: "boolean: True", "Data: 2 items"
                string type = item.Text.Substring(0, Math.Max(item.Text.IndexOf(':'), 0)).Replace(" ", "");
                // n is incremented before use, so names run DA1, DS2, DA3… in tree order. Contacts
                // are always "0", so leaf entries get DAImage.
                GooseNode node = CreateDataNode(type, ((type == "Data" || type == "Array") ? "DS" : "DA") + (++n), "0");
                // The names are generated, so the tooltip keeps the captured text with its value.
                node.ToolTipText = item.Text;
                TrNode.Nodes.Add(node);
                if (type == "Data" || type == "Array")
                    AddExportData(item, node, ref n);
            }
        }

        private static string TextValue(TreeNode node)
        {
            // Returns the text after the first ": ". For example, "appid: 3" gives "3".
            return node.Text.Substring(node.Text.IndexOf(": ") + 2);
        }

        private void CaptureButton_Click(object sender, EventArgs e)
        {
            if (openPcapDialog.ShowDialog() != DialogResult.OK)
                return;
            // The view is disposed after the using block, so ExportTree is consumed before that.
            using (GooseViewForm view = new GooseViewForm(openPcapDialog.FileName))
            {
                if (view.ShowDialog() == DialogResult.OK && view.ExportTree != null)
                    AddFromExport(view.ExportTree);
            }
        }

        private void OpenButton_Click(object sender, EventArgs e)
        {
            if (openFileDialog.ShowDialog() != DialogResult.OK)
                return;
            try
            {
                // The tree is cleared before loading. A failure in XDocument.Load leaves it empty,
                // and a failure inside LoadXml keeps the blocks added before the error.
                GooseTree.Nodes.Clear();
                ValuesGrid.Rows.Clear();
                LoadXml(XDocument.Load(openFileDialog.FileName).Root);
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            // With an empty tree no dialog opens and nothing is written.
            if (GooseTree.Nodes.Count == 0 || saveFileDialog.ShowDialog() != DialogResult.OK)
                return;
            try
            {
                CreateXDocument().Save(saveFileDialog.FileName);
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Конфигурация устройства: шаблон GSEControl первого блока, затем IED на каждый блок дерева
        /// </summary>
        public XDocument CreateXDocument()
        {
            XDocument XDok = xelementc.CreateXML(GooseTree, in_out_param);
            // XPathSelectElement returns the first match, or null if there is none.
            XElement gse = XDok.XPathSelectElement("//GOOSEIn/GSEControl");
            XElement ieds = xelementc.CreateXML(gse, GooseTree, in_out_param, IedName);
            // All existing GOOSEIn children are replaced by the elements under ieds. The root must
            // have a GOOSEIn child.
            XDok.Root.Element("GOOSEIn").ReplaceNodes(ieds.Elements());
            return XDok;
        }

        private void DeleteButton_Click(object sender, EventArgs e)
        {
            // удаляется блок управления целиком
            TreeNode node = GooseTree.SelectedNode;
            if (node == null)
                return;
            // Climbs to the top-level node, so selecting any entry deletes its whole block.
            while (node.Parent != null)
                node = node.Parent;
            // The grid is cleared because it may show values of the removed subtree.
            ValuesGrid.Rows.Clear();
            GooseTree.Nodes.Remove(node);
        }

        private void GooseTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            ValuesGrid.Rows.Clear();
            // The cast holds because every node comes from CreateGooseNode or CreateDataNode.
            foreach (KeyValuePair<string, string> val in ((GooseNode)e.Node).ValsList)
                ValuesGrid.Rows.Add(val.Key, val.Value);
        }

        private void ValuesGrid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            GooseNode node = (GooseNode)GooseTree.SelectedNode;
            // Edits on rows past the end of ValsList are ignored.
            if (node == null || e.RowIndex >= node.ValsList.Count)
                return;
            object value = ValuesGrid.Rows[e.RowIndex].Cells[1].Value;
            // KeyValuePair is immutable, so the entry is replaced with the same key. An empty cell
            // stores "".
            node.ValsList[e.RowIndex] = new KeyValuePair<string, string>(node.ValsList[e.RowIndex].Key, value == null ? "" : value.ToString());
            // Level 0 is a block and level 1 its DataSet node. Only data-set entries (level 2 and
            // deeper) get their text and image refreshed.
            if (node.Level > 1)
            {
                // Keeps the type word and swaps in the new name. For example, "boolean DA3"
                // renamed to "Trip" becomes "boolean Trip".
                node.Text = node.Text.Split(' ')[0] + " " + node.ValsList[0].Value;
                // DS2Image nodes (Data and Array) keep their image. Others follow ValsList[1]:
                // contacts "0" or "" gives DAImage, and "4" gives DA1Image.
                node.ImageIndex = node.SelectedImageIndex = (node.ImageIndex == DS2Image) ? DS2Image : (node.ValsList[1].Value == "0" || node.ValsList[1].Value == "" ? DAImage : DA1Image);
            }
        }
    }
}

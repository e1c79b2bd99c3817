/*
 * Edits and holds one device configuration as an in-memory XML document, and talks to the device
 * over UDP. Grid rows carry their XML elements in Tag, so enable toggles, edits and deletes change
 * the document directly, and each Fill method rebuilds its grid from the XML. The contact and
 * analog editors keep values in their own objects, so SaveControlsToConfig must run before
 * anything serializes or packs the document. Three sockets are used: m_udpFind for discovery,
 * m_udpData for sending rules and for replies read on a background thread, and m_udpLink, which
 * the link timer polls. Replies arrive off the UI thread, so status text and scan results are
 * marshalled back with BeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.XPath;

namespace IECForm
{
    /// <summary>
    /// Главное окно настройки РЕТОМ-61850: конфигурация (XML), входящие и исходящие GOOSE и SV,
    /// перенаправления контактов и аналоговых выходов, поиск и привязка устройства, запись правил
    /// и приём ответов 0xBxx, сканирование потоков, входящие SV и протокол испытания.
    /// </summary>
    public partial class MainForm : Form
    {
        #region Fields

        /// <summary>
        /// The single source of truth for every grid and packet builder; OpenConfig replaces it
        /// wholesale.
        /// </summary>
        private XDocument m_xDoc;                       //конфигурация устройства
        /// <summary>
        /// Empty means the configuration has never been saved or opened, which makes OnSave fall
        /// through to Save As.
        /// </summary>
        private string m_strFileName = string.Empty;    //файл конфигурации
        /// <summary>
        /// Set from the device description in CreateNewConfig, replaced by LoadConfig only when the
        /// stored block has Status 1, and replaced again by OnFindDevice.
        /// </summary>
        private Ret61850Params m_ret61850;              //параметры устройства
        private List<PhysicalAddress> m_compMACs;       //MAC-адреса компьютера
        /// <summary>
        /// Put into every outgoing command; OnFindDevice switches it to the computer MAC the device
        /// reports, but only when that MAC belongs to this computer.
        /// </summary>
        private string m_strCompMAC;                    //MAC-адрес компьютера для пакетов

        /// <summary>
        /// Each socket is bound to port 0, so each gets its own ephemeral local port and replies to
        /// one never reach another.
        /// </summary>
        private UdpClient m_udpFind;                    //поиск устройства (DlgFinder)
        private UdpClient m_udpData;                    //правила, ответы 0xBxx, данные SV
        private UdpClient m_udpLink;                    //проверка связи
        private ThreadClass m_receiveThread;
        /// <summary>
        /// Set while a tick reads a valid link reply and cleared after the check, so one silent
        /// timer interval is enough to show the link as lost.
        /// </summary>
        private bool m_boLinkAnswer;                    //пришёл ответ на проверку связи

        private ContactGroup m_contGroup;
        private ContDependsControl m_contDepends;
        private AnalogGroups m_analogGroups;

        private SVInVectorDiagramm m_svInForm;
        internal string LogFileName = Path.Combine(Application.StartupPath, "IECForm_log.xml");
        private LogFile m_logFile;
        /// <summary>
        /// Both scan lists are shown together in gridScan; a scan answer replaces only the list of
        /// its own kind, so the other kind's last results stay visible.
        /// </summary>
        private List<ScanInGoose> m_scanGooses = new List<ScanInGoose>();
        private List<ScanSvStream> m_scanSvStreams = new List<ScanSvStream>();

        #endregion

        #region Constructor

        /// <summary>
        /// xml - описание устройства (Retom: Type, SubType, SN, IP, ...)
        /// </summary>
        public MainForm(string xml)
        {
            // Controls must exist before LoadConfig fills the grids.
            InitializeComponent();

            // XElement.Parse throws on malformed text, and the exception leaves the constructor,
            // so no window is created.
            XElement xRetom = XElement.Parse(xml);
            m_xDoc = CreateNewConfig(xRetom);

            List<IPAddress> ips;
            // When no adapter is reported the list is made empty, so later Count and Contains
            // calls still work.
            if (!NetworkUtils.GetCompMAC(out m_compMACs, out ips))
                m_compMACs = new List<PhysicalAddress>();
            // The first adapter's MAC is used until a found device names another local MAC.
            m_strCompMAC = m_compMACs.Count > 0 ? NetworkUtils.GetMACStr(m_compMACs[0]) : "00-00-00-00-00-00";

            // Broadcast is enabled because DlgFinder searches through this socket; the 1 s timeout
            // bounds each wait for answers.
            m_udpFind = new UdpClient(0);
            m_udpFind.EnableBroadcast = true;
            m_udpFind.Client.ReceiveTimeout = 1000;
            // The 500 ms timeout makes Receive throw when nothing arrives, so each ReceiveData
            // call returns within about half a second.
            m_udpData = new UdpClient(0);
            m_udpData.Client.ReceiveTimeout = 500;
            m_udpLink = new UdpClient(0);

            m_logFile = new LogFile(LogFileName);

            // Runs after the sockets and log exist but before the receive thread and link timer
            // start, so the first requests already use the device settled from the configuration.
            LoadConfig();

            m_receiveThread = new ThreadClass(ReceiveData);
            m_receiveThread.Start();
            timerLink.Start();
        }

        /// <summary>
        /// Новая конфигурация по описанию устройства
        /// </summary>
        private XDocument CreateNewConfig(XElement xRetom)
        {
            // Builds m_ret61850 as a side effect. Missing or unparsable IP and SN attributes leave
            // its defaults in place, and the subnet mask is always fixed to 255.255.255.0.
            m_ret61850 = new Ret61850Params();
            IPAddress addr;
            if (xRetom.Attribute("IP") != null && IPAddress.TryParse(xRetom.Attribute("IP").Value, out addr))
                m_ret61850.IPAddress = addr;
            m_ret61850.SubNetMask = IPAddress.Parse("255.255.255.0");
            // A missing Type gives an empty device type here, while the RetomConfig element below
            // falls back to "61850"; the two are read independently.
            m_ret61850.Type = (string)xRetom.Attribute("Type") ?? string.Empty;
            uint num;
            if (xRetom.Attribute("SN") != null && uint.TryParse(xRetom.Attribute("SN").Value, out num))
                m_ret61850.Number = num;
            m_ret61850.Version = (string)xRetom.Attribute("EmbeddedProgVersion") ?? "1.0.0.0";
            m_ret61850.InterFaces = NetworkInterFaces.GetInterfaceName(0, 0);

            // The skeleton already contains the IO/Contacts/Inputs and IO/Analog/Outputs paths
            // that SaveControlsToConfig writes to, and it enables all four stream sections.
            return new XDocument(new XDeclaration("1.0", "utf-8", "yes"),
                new XElement("Root",
                    new XElement("RetomConfig", new XAttribute("Type", (string)xRetom.Attribute("Type") ?? "61850"),
                        new XAttribute("SubType", (string)xRetom.Attribute("SubType") ?? "0"),
                        new XElement("IO", new XElement("Contacts", new XElement("Inputs")), new XElement("Analog", new XElement("Outputs")))),
                    m_ret61850.GetXElement(),
                    new XElement(XmlConstants.Parameters, new NominalParams().GetXElement()),
                    new XElement(XmlConstants.GOOSEIn, new XAttribute(XmlConstants.Enable, XmlConstants.True), new XAttribute(XmlConstants.DoubleBitAsSP, XmlConstants.True)),
                    new XElement(XmlConstants.GOOSEOut, new XAttribute("IEDname", "RET_0001"), new XAttribute(XmlConstants.Enable, XmlConstants.True)),
                    new XElement(XmlConstants.SVIn, new XAttribute(XmlConstants.Enable, XmlConstants.True)),
                    new XElement(XmlConstants.SVOut, new XAttribute(XmlConstants.Enable, XmlConstants.True))));
        }

        #endregion

        #region Config

        private XElement Root { get { return m_xDoc.Root; } }

        /// <summary>
        /// Элемент по пути от корня, недостающие элементы создаются
        /// </summary>
        private XElement GetOrAddElement(string path)
        {
            // Walks one path segment at a time, adding any missing child and always taking the
            // first child with that name. For example, "RetomConfig/IO/Contacts/Inputs" in a file
            // without IO creates IO, Contacts and Inputs and returns the new Inputs.
            XElement el = Root;
            foreach (string name in path.Split('/'))
            {
                if (el.Element(name) == null)
                    el.Add(new XElement(name));
                el = el.Element(name);
            }
            return el;
        }

        /// <summary>
        /// Заполнение окна из конфигурации
        /// </summary>
        private void LoadConfig()
        {
            // Stored device parameters are accepted only with Status 1; otherwise the previous
            // m_ret61850 stays, so opening a file without a valid block keeps the current device.
            Ret61850Params ret61850 = new Ret61850Params(Root.Element(XmlConstants.Ret61850));
            if (ret61850.Status == 1)
                m_ret61850 = ret61850;
            FillGooseIn();
            FillGooseOut();
            FillSvIn();
            FillSvOut();
            FillContacts();
            FillAnalog();
            // The title shows the file name only once the configuration has been opened or saved
            // under one.
            Text = "РЕТОМ-61850" + (m_strFileName.Length > 0 ? " : " + Path.GetFileName(m_strFileName) : string.Empty);
            SetState("Устройство: " + m_ret61850.IPAddress + " (" + m_ret61850.GetMACstr() + ")");
        }

        /// <summary>
        /// Перенос значений сеток перенаправлений в конфигурацию
        /// </summary>
        private void SaveControlsToConfig()
        {
            // The contact grid is built lazily, so if it was never shown the Inputs element is not
            // rewritten at all. Once built, all of Inputs is replaced by the single group element.
            if (m_contDepends != null)
            {
                m_contDepends.GetValues();
                XElement inputs = GetOrAddElement("RetomConfig/IO/Contacts/Inputs");
                inputs.RemoveNodes();
                inputs.Add(m_contGroup.GetXElement());
            }
            if (m_analogGroups != null)
            {
                // Each page first pushes its edits into the shared groups. Only Group children of
                // Outputs are then replaced, and any other children remain.
                foreach (AnalogPage page in tabControlAnalog.TabPages)
                    page.GetValues();
                XElement outputs = GetOrAddElement("RetomConfig/IO/Analog/Outputs");
                outputs.Elements("Group").Remove();
                foreach (AnalogGroup group in m_analogGroups.m_listGroups)
                    outputs.Add(group.GetXElement());
            }
        }

        private void FillGooseIn()
        {
            gridGooseIn.Rows.Clear();
            // The wildcard step matches one container level, such as the IED elements made by
            // AddToIed, between the section and each control block.
            foreach (XElement el in Root.XPathSelectElements("GOOSEIn/*/GSEControl"))
            {
                GooseIn goose = new GooseIn(el);
                // Lists the contact numbers bound to the control block, e.g. FCDA entries with
                // ContNum 5, 6 and 7 give "5,6,7"; entries without ContNum are skipped.
                string conts = string.Join(",", el.XPathSelectElements("DataSet/FCDA[@ContNum]").Select(x => x.Attribute("ContNum").Value));
                int row = gridGooseIn.Rows.Add(goose.m_boEnable, goose.m_strIEDname, goose.m_strCBName, goose.m_strMacAdress, goose.m_uiAppId, goose.m_strGooseId, conts);
                // The Tag holds the live element, so later edits write straight into the document.
                gridGooseIn.Rows[row].Tag = el;
            }
        }

        private void FillGooseOut()
        {
            gridGooseOut.Rows.Clear();
            foreach (XElement el in Root.XPathSelectElements("GOOSEOut/*/GSEControl"))
            {
                GooseOut goose = new GooseOut(el);
                int row = gridGooseOut.Rows.Add(goose.m_boEnable, goose.m_strIEDname, goose.m_strCBName, goose.m_strDatSetName, goose.m_strMacAdress, goose.m_usAppId);
                gridGooseOut.Rows[row].Tag = el;
            }
        }

        private void FillSvIn()
        {
            gridSvIn.Rows.Clear();
            // Incoming SV controls sit directly under SVIn with no IED level, matching how
            // OnAddSvIn and OnAddScanned insert them.
            foreach (XElement el in Root.XPathSelectElements("SVIn/SvCB"))
            {
                SvIn sv = new SvIn(el);
                int row = gridSvIn.Rows.Add(sv.m_boEnable, sv.m_strId, sv.m_strDstMac, sv.m_uiAppId, sv.KI, sv.KU);
                gridSvIn.Rows[row].Tag = el;
            }
        }

        private void FillSvOut()
        {
            gridSvOut.Rows.Clear();
            foreach (XElement el in Root.XPathSelectElements("SVOut/SvCB"))
            {
                SvOut sv = new SvOut(el);
                int row = gridSvOut.Rows.Add(sv.m_boEnable, sv.m_strId, sv.m_strMAC, sv.m_uiAppId, sv.m_uiRate);
                gridSvOut.Rows[row].Tag = el;
            }
        }

        private void FillContacts()
        {
            // The old editor is detached and disposed, and the null field marks the grid as not
            // built, so OnTabSelected will build a new one for the new group.
            if (m_contDepends != null)
            {
                m_contDepends.SuspendLayout();
                panelContacts.Controls.Remove(m_contDepends);
                m_contDepends.Dispose();
            }
            m_contDepends = null;
            // Only the first Group under Inputs is loaded.
            m_contGroup = new ContactGroup(Root.XPathSelectElement("RetomConfig/IO/Contacts/Inputs/Group"));
            // If the contacts tab is already visible, no tab-change event will come, so the grid
            // is rebuilt here.
            if (tabControlMain.SelectedTab == tabPageContacts)
                OnTabSelected(tabControlMain, EventArgs.Empty);
        }

        /// <summary>
        /// Сетка перенаправлений контактов (несколько тысяч элементов) строится при первом показе вкладки
        /// </summary>
        private void OnTabSelected(object sender, EventArgs e)
        {
            // Builds only while the contacts tab is shown and no editor exists, so repeated tab
            // switches reuse the same control.
            if (tabControlMain.SelectedTab != tabPageContacts || m_contDepends != null)
                return;
            m_contDepends = new ContDependsControl(m_contGroup);
            panelContacts.Controls.Add(m_contDepends);
        }

        private void FillAnalog()
        {
            // The pages are copied to a list first because removing from TabPages while
            // enumerating it directly would change the collection in use.
            foreach (TabPage page in tabControlAnalog.TabPages.Cast<TabPage>().ToList())
            {
                tabControlAnalog.TabPages.Remove(page);
                page.Dispose();
            }
            // The groups receive the current outgoing SV streams read from the XML, so the pages
            // must be rebuilt whenever SVOut changes, as OnDeleteSvOut does.
            m_analogGroups = new AnalogGroups(Root.XPathSelectElement("RetomConfig/IO/Analog/Outputs"),
                Root.XPathSelectElements("SVOut/SvCB").Select(el => new SvOut(el)).ToList());
            for (int i = 0; i < m_analogGroups.m_listGroups.Count; i++)
                tabControlAnalog.TabPages.Add(new AnalogPage(m_analogGroups, i));
        }

        private void OnOpen(object sender, EventArgs e)
        {
            if (openFileDialog.ShowDialog(this) == DialogResult.OK)
                OpenConfig(openFileDialog.FileName);
        }

        internal void OpenConfig(string fileName)
        {
            try
            {
                // The file name is stored only after Load succeeds. Any exception from loading or
                // filling the window ends in the same message.
                m_xDoc = XDocument.Load(fileName);
                m_strFileName = fileName;
                LoadConfig();
            }
            catch
            {
                MessageBox.Show("Ошибка чтения файла конфигурации!", XmlConstants.Attention, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void OnSave(object sender, EventArgs e)
        {
            // Without a file name the user is asked for one; OnSaveAs then saves and updates the
            // title.
            if (m_strFileName.Length == 0)
            {
                OnSaveAs(sender, e);
                return;
            }
            SaveConfig(m_strFileName);
        }

        private void OnSaveAs(object sender, EventArgs e)
        {
            if (saveFileDialog.ShowDialog(this) != DialogResult.OK)
                return;
            m_strFileName = saveFileDialog.FileName;
            SaveConfig(m_strFileName);
            Text = "РЕТОМ-61850 : " + Path.GetFileName(m_strFileName);
        }

        internal void SaveConfig(string fileName)
        {
            try
            {
                // Grid values are pulled into the document first and device parameters written
                // next, so the saved file holds both.
                SaveControlsToConfig();
                m_ret61850.SetXml(GetOrAddElement(XmlConstants.Ret61850));
                m_xDoc.Save(fileName);
            }
            catch
            {
                MessageBox.Show("Ошибка записи файла конфигурации!", XmlConstants.Attention, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void OnExportCID(object sender, EventArgs e)
        {
            // The filter is reset each time because the same dialog serves both CID and ICD
            // export.
            saveFileDialogSCL.Filter = "CID файлы (*.cid)|*.cid";
            if (saveFileDialogSCL.ShowDialog(this) != DialogResult.OK)
                return;
            // Pulls the contact and analog grid values into the document so the CID reflects them.
            SaveControlsToConfig();
            new SCLCreator(m_xDoc, saveFileDialogSCL.FileName).CreateCIDFile();
        }

        private void OnExportICD(object sender, EventArgs e)
        {
            saveFileDialogSCL.Filter = "ICD файлы (*.icd)|*.icd";
            if (saveFileDialogSCL.ShowDialog(this) != DialogResult.OK)
                return;
            new SCLCreator(m_xDoc, saveFileDialogSCL.FileName).CreateICDFile();
        }

        private void OnExit(object sender, EventArgs e)
        {
            Close();
        }

        #endregion

        #region Lists

        private XElement SelectedElement(DataGridView grid)
        {
            // Returns null when no row is current, and callers stop on null.
            return grid.CurrentRow != null ? (XElement)grid.CurrentRow.Tag : null;
        }

        /// <summary>
        /// Флаг Enable из первой колонки сетки пишется в элемент конфигурации
        /// </summary>
        private void OnGridEnableChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Reacts only to the first column of data rows that carry an element; header events
            // (row -1) and untagged rows are ignored.
            DataGridView grid = (DataGridView)sender;
            if (e.RowIndex < 0 || e.ColumnIndex != 0 || grid.Rows[e.RowIndex].Tag == null)
                return;
            ((XElement)grid.Rows[e.RowIndex].Tag).SetAttributeValue(XmlConstants.Enable, Convert.ToString(grid.Rows[e.RowIndex].Cells[0].Value).ToLower());
        }

        private void OnGridCurrentCellDirty(object sender, EventArgs e)
        {
            DataGridView grid = (DataGridView)sender;
            // Committing the dirty cell at once makes a checkbox click count as a finished edit,
            // so the change reaches the value-changed handler without leaving the cell.
            if (grid.IsCurrentCellDirty)
                grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        private void OnDeleteGooseIn(object sender, EventArgs e)
        {
            XElement el = SelectedElement(gridGooseIn);
            if (el == null) return;
            XElement ied = el.Parent;
            el.Remove();
            // An IED container left without control blocks is removed as well, so no empty IED
            // stays in the section.
            if (!ied.HasElements) ied.Remove();
            FillGooseIn();
        }

        /// <summary>
        /// Исходящий GOOSE кладётся в IED со своим именем
        /// </summary>
        private void AddToIed(string section, string iedName, XElement el)
        {
            // Finds the IED child whose Name equals iedName and creates one if none exists, so
            // control blocks with the same IED name share a container. OnAddScanned also uses this
            // for the incoming section.
            XElement parent = GetOrAddElement(section);
            XElement ied = parent.Elements(XmlConstants.IED).FirstOrDefault(x => (string)x.Attribute(XmlConstants.Name) == iedName);
            if (ied == null)
            {
                ied = new XElement(XmlConstants.IED, new XAttribute(XmlConstants.Name, iedName));
                parent.Add(ied);
            }
            ied.Add(el);
        }

        private void OnAddGooseOut(object sender, EventArgs e)
        {
            GooseOut goose = new GooseOut();
            goose.SetNextVal(GetOrAddElement(XmlConstants.GOOSEOut));
            // The returns inside the using blocks leave the XML untouched when the dialog is
            // cancelled.
            using (GooseOutForm form = new GooseOutForm(goose, true, true))
            {
                if (form.ShowDialog(this) != DialogResult.OK)
                    return;
            }
            XElement gooseOut = GetOrAddElement(XmlConstants.GOOSEOut);
            // Only the first outgoing GOOSE added to an empty section sets the section's IEDname
            // attribute; later additions keep it.
            if (!gooseOut.Elements(XmlConstants.IED).Any())
                gooseOut.SetAttributeValue("IEDname", goose.m_strIEDname);
            AddToIed(XmlConstants.GOOSEOut, goose.m_strIEDname, goose.GetXElement());
            FillGooseOut();
        }

        private void OnEditGooseOut(object sender, EventArgs e)
        {
            XElement el = SelectedElement(gridGooseOut);
            if (el == null) return;
            GooseOut goose = new GooseOut(el);
            using (GooseOutForm form = new GooseOutForm(goose, true, false))
            {
                if (form.ShowDialog(this) != DialogResult.OK)
                    return;
            }
            // The edited values are written back into the same element that is the row's Tag, so
            // the element keeps its position in the document.
            goose.SetXml(el);
            FillGooseOut();
        }

        private void OnDeleteGooseOut(object sender, EventArgs e)
        {
            XElement el = SelectedElement(gridGooseOut);
            if (el == null) return;
            XElement ied = el.Parent;
            el.Remove();
            if (!ied.HasElements) ied.Remove();
            FillGooseOut();
        }

        private void OnAddSvIn(object sender, EventArgs e)
        {
            SvIn sv = new SvIn();
            sv.SetNextVal(GetOrAddElement(XmlConstants.SVIn));
            using (SvInForm form = new SvInForm(sv))
            {
                if (form.ShowDialog(this) != DialogResult.OK)
                    return;
            }
            // The new control is appended directly under SVIn, where FillSvIn looks for SvCB
            // elements.
            GetOrAddElement(XmlConstants.SVIn).Add(sv.GetXElement());
            FillSvIn();
        }

        private void OnEditSvIn(object sender, EventArgs e)
        {
            XElement el = SelectedElement(gridSvIn);
            if (el == null) return;
            SvIn sv = new SvIn(el);
            using (SvInForm form = new SvInForm(sv, true, false))
            {
                if (form.ShowDialog(this) != DialogResult.OK)
                    return;
            }
            sv.SetXml(el);
            FillSvIn();
        }

        private void OnDeleteSvIn(object sender, EventArgs e)
        {
            XElement el = SelectedElement(gridSvIn);
            if (el == null) return;
            el.Remove();
            FillSvIn();
        }

        private void OnDeleteSvOut(object sender, EventArgs e)
        {
            XElement el = SelectedElement(gridSvOut);
            if (el == null) return;
            el.Remove();
            FillSvOut();
            // The analog pages depend on the list of outgoing SV streams, so they are rebuilt
            // after a deletion.
            FillAnalog();
        }

        #endregion

        #region Device

        /// <summary>
        /// Адрес устройства: настройка DeviceAddress, иначе адрес из конфигурации
        /// </summary>
        private IPAddress DeviceIP
        {
            get
            {
                IPAddress addr;
                // A parsable DeviceAddress setting overrides the configured address for every
                // send, both rules and link checks.
                return IPAddress.TryParse(Constants.DeviceAddress, out addr) ? addr : m_ret61850.IPAddress;
            }
        }

        /// <summary>
        /// Команда без данных: код, длина, MAC компьютера[, параметр]
        /// </summary>
        private byte[] GetCommandArray(ushort code, params byte[] data)
        {
            // The stack is filled back to front: data reversed, then the MAC, then the length,
            // then the code. Stack.ToArray returns items in pop order, so the array reads code,
            // length, MAC, data. The length counts the bytes pushed before it, e.g. a six-byte MAC
            // plus one parameter byte gives 7.
            Stack<byte> stk = new Stack<byte>();
            foreach (byte b in data.Reverse()) stk.Push(b);
            PushToStack.PushMAC(m_strCompMAC, ref stk);
            PushToStack.Push((ushort)stk.Count, ref stk, false);
            PushToStack.Push(code, ref stk, false);
            return stk.ToArray();
        }

        private bool SendToDevice(byte[] arrData, string name)
        {
            try
            {
                // A builder that produced no array makes this return false without sending.
                if (arrData == null)
                    return false;
                // Sending from m_udpData means the device's reply comes back to the port that
                // ReceiveData reads.
                m_udpData.Send(arrData, arrData.Length, new IPEndPoint(DeviceIP, Constants.Ret61950Port));
                SetState("Отправлено: " + name);
                return true;
            }
            catch (Exception exc)
            {
                // Any socket error is reported in the status bar rather than thrown, and the
                // caller gets false.
                SetState("Ошибка отправки (" + name + "): " + exc.Message);
                return false;
            }
        }

        private void OnFindDevice(object sender, EventArgs e)
        {
            // The finder borrows the discovery socket and the local MAC list; a device is taken
            // only on OK with an active device chosen.
            using (DlgFinder dlg = new DlgFinder(m_udpFind, m_compMACs))
            {
                if (dlg.ShowDialog(this) != DialogResult.OK || dlg.ActiveDev == null)
                    return;
                m_ret61850 = new Ret61850Params(dlg.ActiveDev);
            }
            // The found device is written into the document at once, so a later save keeps the
            // binding.
            m_ret61850.SetXml(GetOrAddElement(XmlConstants.Ret61850));
            // The packet MAC switches to the device's bound computer MAC only when that MAC
            // belongs to this computer.
            if (m_compMACs.Contains(m_ret61850.CompMAC))
                m_strCompMAC = m_ret61850.GetMACCompStr();
            SetState("Устройство: " + m_ret61850.IPAddress + " (" + m_ret61850.GetMACstr() + ")");
        }

        /// <summary>
        /// Запись всех правил в устройство
        /// </summary>
        private void OnWriteRules(object sender, EventArgs e)
        {
            // The grid values must be in the document before the packet builders read it. Each log
            // entry is added only when its array was built and actually sent.
            SaveControlsToConfig();
            byte[] arrData;
            if (new GooseInPackets(m_xDoc, m_strCompMAC).GetDataArray(out arrData) && SendToDevice(arrData, "входящие GOOSE"))
                m_logFile.AddGooseInSendData();
            if (new GooseOutPackets(m_xDoc, m_strCompMAC).GetDataArray(out arrData) && SendToDevice(arrData, "исходящие GOOSE"))
                m_logFile.AddGooseOutSendData();
            if (new SvInPackets(m_xDoc, m_strCompMAC).GetDataArray(out arrData) && SendToDevice(arrData, "входящие SV"))
                m_logFile.AddSVInSendData();
            if (new SvOutPackets(m_xDoc, m_strCompMAC).GetDataArray(out arrData) && SendToDevice(arrData, "исходящие SV"))
                m_logFile.AddSVOutSendData();
            ContactsRedirectPackets contPackets = new ContactsRedirectPackets(m_xDoc, m_strCompMAC);
            // With redirects disabled, the default array is still sent. For example, an unchecked
            // contact group sends GetDefaultDataArray's content instead of the configured
            // redirects.
            if (m_contGroup.Enable ? contPackets.GetDataArray(out arrData) : contPackets.GetDefaultDataArray(out arrData))
                SendToDevice(arrData, "перенаправления контактов");
        }

        /// <summary>
        /// Банки исходящих SV из файла (Group/Bank) - третий банк
        /// </summary>
        private void OnSendBanks(object sender, EventArgs e)
        {
            if (openFileDialogBanks.ShowDialog(this) == DialogResult.OK)
                SendBanks(openFileDialogBanks.FileName);
        }

        internal void SendBanks(string fileName)
        {
            try
            {
                XElement elBanks = XElement.Load(fileName);
                // Accepts a file whose root either is the bank element itself or wraps an SVBanks
                // child.
                if (elBanks.Element(XmlConstants.SVBanks) != null)
                    elBanks = elBanks.Element(XmlConstants.SVBanks);
                // The bank builder reads Root, so the grid values are saved into it first.
                SaveControlsToConfig();
                byte[] arrData;
                if (new SvOutBanksPackets(m_strCompMAC).GetDataArray(Root, elBanks, out arrData))
                    SendToDevice(arrData, "банки SV");
            }
            catch
            {
                MessageBox.Show("Ошибка чтения файла банков!", XmlConstants.Attention, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void OnStart(object sender, EventArgs e)
        {
            // Each start begins a fresh log file. The readiness and start commands then go out
            // back to back, and their confirmations are handled in AnalyseData.
            m_logFile = new LogFile(LogFileName);
            m_logFile.CreateNewFile();
            m_logFile.AddStartData();
            SendToDevice(GetCommandArray(Constants.GetReadySend), "готовность");
            SendToDevice(GetCommandArray(Constants.StartSend), "старт");
        }

        private void OnStop(object sender, EventArgs e)
        {
            SendToDevice(GetCommandArray(Constants.StopSend), "стоп");
            // The stop entry is logged and the file saved right after the stop command is sent,
            // without waiting for its confirmation.
            m_logFile.AddStopData();
            m_logFile.Save();
        }

        private void OnScanGoose(object sender, EventArgs e)
        {
            // One command code serves both scans; parameter 1 asks for GOOSE and 2 for SV,
            // matching the type byte that AddScanResults checks.
            SendToDevice(GetCommandArray(Constants.ScanGOOSEandSV, 1), "сканирование GOOSE");
        }

        private void OnScanSv(object sender, EventArgs e)
        {
            SendToDevice(GetCommandArray(Constants.ScanGOOSEandSV, 2), "сканирование SV");
        }

        private void OnSeqStart(object sender, EventArgs e)
        {
            if (openFileDialogSeq.ShowDialog(this) != DialogResult.OK)
                return;
            byte[] arrData;
            // Only the file name, without its folder, is packed into the start command.
            if (new SeqPacket(m_strCompMAC).GetStartDataArray(Path.GetFileName(openFileDialogSeq.FileName), out arrData))
                SendToDevice(arrData, "старт секвенции");
        }

        private void OnSeqStop(object sender, EventArgs e)
        {
            byte[] arrData;
            if (new SeqPacket(m_strCompMAC).GetStopDataArray(out arrData))
                SendToDevice(arrData, "стоп секвенции");
        }

        private void OnSeqSwitchBank(object sender, EventArgs e)
        {
            int bank;
            // Text that is not an integer is ignored without a message.
            if (!int.TryParse(toolStripTextBoxBank.Text, out bank))
                return;
            byte[] arrData;
            if (new SeqPacket(m_strCompMAC).GetSwitchBankDataArray(bank, out arrData))
                SendToDevice(arrData, "переключение банка " + bank);
        }

        private void OnShowSvIn(object sender, EventArgs e)
        {
            // Only enabled incoming streams are shown; with none enabled nothing opens. An
            // existing diagram is closed and replaced by one for the current list.
            List<SvIn> svList = Root.XPathSelectElements("SVIn/SvCB[@Enable='true']").Select(el => new SvIn(el)).ToList();
            if (svList.Count == 0)
                return;
            if (m_svInForm != null && SVInVectorDiagramm.IsFormExist)
                m_svInForm.Close();
            m_svInForm = new SVInVectorDiagramm(svList);
            m_svInForm.Show(this);
        }

        /// <summary>
        /// Выбранные в списке сканирования потоки добавляются во входящие.
        /// GOOSE получают по контакту подряд, начиная с выбранного номера.
        /// </summary>
        private void OnAddScanned(object sender, EventArgs e)
        {
            List<ScanInGoose> gooses = new List<ScanInGoose>();
            List<ScanSvStream> streams = new List<ScanSvStream>();
            foreach (DataGridViewRow row in gridScan.Rows)
            {
                // Only checked rows count, and the Tag type decides whether a row is a GOOSE or an
                // SV stream.
                if (!Convert.ToBoolean(row.Cells[0].Value)) continue;
                if (row.Tag is ScanInGoose) gooses.Add((ScanInGoose)row.Tag);
                if (row.Tag is ScanSvStream) streams.Add((ScanSvStream)row.Tag);
            }
            if (gooses.Count > 0)
            {
                using (ContStartForm form = new ContStartForm())
                {
                    // Cancelling the start-contact dialog leaves the method before any selected SV
                    // streams are added as well.
                    if (form.ShowDialog(this) != DialogResult.OK)
                        return;
                    Counter counter = new Counter(form.StartContNum);
                    foreach (ScanInGoose scan in gooses)
                    {
                        GooseIn goose = new GooseIn();
                        // The IED name and the GOOSE id both come from the scanned goId, so
                        // streams with the same goId share one IED container.
                        goose.m_strIEDname = scan.m_strGoId;
                        goose.m_strMacAdress = scan.GetMACstr();
                        goose.m_uiAppId = scan.m_usAppId;
                        goose.m_strGooseId = scan.m_strGoId;
                        XElement el = goose.GetXElement();
                        // Each added GOOSE gets one FCDA holding the next contact number from the
                        // counter.
                        el.Add(new XElement("DataSet", new XElement("FCDA", new XAttribute(XmlConstants.ContNum, counter.NextContNum()))));
                        AddToIed(XmlConstants.GOOSEIn, goose.m_strIEDname, el);
                        // The scanned entry is marked selected, so the next redraw of the scan
                        // grid shows it checked.
                        scan.m_boSelected = true;
                    }
                }
                FillGooseIn();
            }
            foreach (ScanSvStream scan in streams)
            {
                // SV streams need no dialog; each becomes an SvCB built from the scanned id, MAC
                // and APPID.
                GetOrAddElement(XmlConstants.SVIn).Add(new SvIn(scan.m_strSvId, scan.GetMACstr(), scan.m_usAppId).GetXElement());
                scan.m_boSelected = true;
            }
            if (streams.Count > 0)
                FillSvIn();
        }

        #endregion

        #region Receive

        /// <summary>
        /// Приём ответов и данных устройства (поток ThreadClass)
        /// </summary>
        private void ReceiveData()
        {
            try
            {
                IPEndPoint remote = new IPEndPoint(IPAddress.Any, 0);
                // Blocks until one datagram arrives or the 500 ms timeout throws; the empty catch
                // swallows the timeout and any parse error, so a bad packet costs only that one
                // call.
                byte[] arrData = m_udpData.Receive(ref remote);
                AnalyseData(arrData);
            }
            catch
            {
            }
        }

        private void AnalyseData(byte[] arrData)
        {
            // The code is the first two bytes in network order and the status is byte 4, where 1
            // means accepted. A packet of exactly 4 bytes has no status byte and counts as
            // rejected.
            if (arrData.Length < 4)
                return;
            ushort code = NtoHConverter.ToUint16(arrData, 0);
            bool boOk = arrData.Length > 4 && arrData[4] == 1;
            switch (code)
            {
                case Constants.GooseInRuleReceive:
                    m_logFile.AddGooseInReciveData();
                    SetAnswer("входящие GOOSE", boOk);
                    break;
                case Constants.GooseOutRuleReceive:
                    m_logFile.AddGooseOutReciveData();
                    SetAnswer("исходящие GOOSE", boOk);
                    break;
                case Constants.SVInRuleReceive:
                    m_logFile.AddSVInReciveData();
                    SetAnswer("входящие SV", boOk);
                    break;
                case Constants.SVOutRuleReceive:
                    m_logFile.AddSVOutReciveData();
                    SetAnswer("исходящие SV", boOk);
                    break;
                case Constants.RegRuleReceive:
                    m_logFile.AddSVRegReciveData();
                    SetAnswer("регистрация SV", boOk);
                    break;
                // The reply to contact redirects is matched as the request code with bit 0x100
                // set.
                case Constants.ContactRedirects | 0x100:
                    SetAnswer("перенаправления контактов", boOk);
                    break;
                case Constants.SVThreeBankRuleReceive:
                    SetAnswer("банки SV", boOk);
                    break;
                case Constants.SequenceStartRuleReceive:
                    SetAnswer("старт секвенции", boOk);
                    break;
                case Constants.SequenceStopRuleReceive:
                    SetAnswer("стоп секвенции", boOk);
                    break;
                case Constants.SequenceSwitchBankRuleReceive:
                    SetAnswer("переключение банка", boOk);
                    break;
                case Constants.СonfirmationGetReady:
                    SetAnswer("готовность", boOk);
                    break;
                case Constants.СonfirmationStart:
                    SetAnswer("старт", boOk);
                    break;
                case Constants.СonfirmationStop:
                    SetAnswer("стоп", boOk);
                    break;
                case Constants.RegBegin:
                    m_logFile.AddSVRegStartData();
                    break;
                case Constants.RegEnd:
                    m_logFile.AddSVRegStopData();
                    break;
                case Constants.FileBankBegin:
                    m_logFile.AddSVFileBeginData();
                    break;
                case Constants.FileBankEnd:
                    m_logFile.AddSVFileEndData();
                    break;
                case Constants.ActiveContTrip:
                    // The trip time is a double at offset 4 read in machine byte order by
                    // BitConverter, unlike the network-order code.
                    m_logFile.AddActiveContTripTime(BitConverter.ToDouble(arrData, 4));
                    break;
                case Constants.СonfirmationScanGOOSEandSV:
                    // Scan results change grids and tabs, so they are marshalled to the UI thread;
                    // the lambda captures this packet's array.
                    BeginInvoke(new Action(() => AddScanResults(arrData)));
                    break;
                case Constants.InSvData:
                    // Runs on the receive thread; SetSvData only decodes and hands the values to
                    // the diagram form.
                    SetSvData(arrData);
                    break;
            }
        }

        private void SetAnswer(string name, bool boOk)
        {
            SetState((boOk ? "Принято устройством: " : "Отклонено устройством: ") + name);
        }

        /// <summary>
        /// Ответ сканирования: [10] тип (1 - GOOSE, 2 - SV), [11] количество, с [12] записи
        /// </summary>
        private void AddScanResults(byte[] arrData)
        {
            // A type byte of 2 replaces only the SV list; any other value replaces only the GOOSE
            // list, and a null GOOSE map becomes an empty list.
            if (arrData[10] == 2)
            {
                m_scanSvStreams = new ScanSvStreams(arrData).m_listSreams.Values.ToList();
            }
            else
            {
                ScanInGooses gooses = new ScanInGooses(arrData);
                m_scanGooses = gooses.m_listGooses != null ? gooses.m_listGooses.Values.ToList() : new List<ScanInGoose>();
            }
            // The grid is refilled from both lists, so a GOOSE scan still shows the previous SV
            // results and vice versa.
            gridScan.Rows.Clear();
            foreach (ScanInGoose goose in m_scanGooses)
                gridScan.Rows[gridScan.Rows.Add(goose.m_boSelected, "GOOSE", goose.m_strGoId, goose.GetMACstr(), goose.m_usAppId, "")].Tag = goose;
            foreach (ScanSvStream sv in m_scanSvStreams)
                gridScan.Rows[gridScan.Rows.Add(sv.m_boSelected, "SV", sv.m_strSvId, sv.GetMACstr(), sv.m_usAppId, sv.m_usSmpRate)].Tag = sv;
            tabControlMain.SelectedTab = tabPageScan;
            SetState("Найдено потоков: GOOSE " + m_scanGooses.Count + ", SV " + m_scanSvStreams.Count);
        }

        /// <summary>
        /// Данные входящего SV: [4..9] MAC назначения, [10] наличие потока, [11] скорость, [12] синхронизация,
        /// с [13] по каналам Ia..Un амплитуда, фаза, частота (float)
        /// </summary>
        private void SetSvData(byte[] arrData)
        {
            // Channel i starts at 13 + 12*i, so channel 7 starts at 97 and ends at 108, and the
            // packet must be at least 109 bytes. A shorter packet makes BitConverter throw, and
            // ReceiveData's catch absorbs it.
            byte[] mac = new byte[6];
            Array.Copy(arrData, 4, mac, 0, 6);
            byte[] data = new byte[3];
            Array.Copy(arrData, 10, data, 0, 3);
            Tuple<float, float, float>[] svInData = new Tuple<float, float, float>[8];
            for (int i = 0; i < svInData.Length; i++)
            {
                int pos = 13 + i * 12;
                svInData[i] = Tuple.Create(BitConverter.ToSingle(arrData, pos), BitConverter.ToSingle(arrData, pos + 4), BitConverter.ToSingle(arrData, pos + 8));
            }
            // The field is read once into a local, so a replacement made by OnShowSvIn between the
            // check and the call cannot switch the target form.
            SVInVectorDiagramm form = m_svInForm;
            if (form != null && SVInVectorDiagramm.IsFormExist)
                form.SetNewSvData(NetworkUtils.GetMACStr(new PhysicalAddress(mac)), svInData, data);
        }

        /// <summary>
        /// Проверка связи: запрос 0xA03 на порт проверки, ответ 0xB03 - параметры устройства
        /// </summary>
        private void OnLinkTimer(object sender, EventArgs e)
        {
            try
            {
                // Drains every pending reply; packets with another code or with Status 0 are
                // skipped and do not count as an answer.
                while (m_udpLink.Available > 0)
                {
                    IPEndPoint remote = new IPEndPoint(IPAddress.Any, 0);
                    byte[] arrData = m_udpLink.Receive(ref remote);
                    if (NtoHConverter.ToUint16(arrData, 0) != Constants.GetExistReceive)
                        continue;
                    RetomParams dev = new RetomParams(arrData);
                    if (dev.Status == 0)
                        continue;
                    m_boLinkAnswer = true;
                    // The device counts as associated when the computer MAC it reports is among
                    // this computer's MACs.
                    dev.IsAssotiation = DlgFinder.IsAssotiation(dev.CompMAC, m_compMACs);
                    SetLinkState(dev.IsAssotiation ? Constants.Associated : Constants.NotAssociated,
                        dev.IsAssotiation ? Constants.AcssociatedToolTip : Constants.NotAcssociatedToolTip,
                        "РЕТОМ-61850 " + dev.Version + ": " + (DeviceStatus)dev.DeviceStatus);
                }
                // No valid reply since the previous tick's request means no link. On the very
                // first tick no request has been sent yet, so it always shows no link.
                if (!m_boLinkAnswer)
                    SetLinkState(Constants.NotConnect, Constants.NotConnectToolTip, "Нет связи");
                m_boLinkAnswer = false;
                // The request is sent at the end of the tick and its answer read on the next, so
                // the timer interval is the reply deadline.
                byte[] request = GetCommandArray(Constants.GetExistSend);
                // Link checks go to TestConnectExistPort, not the rules port, so link replies
                // never reach ReceiveData.
                m_udpLink.Send(request, request.Length, new IPEndPoint(DeviceIP, Constants.TestConnectExistPort));
            }
            catch
            {
            }
        }

        private void SetLinkState(System.Drawing.Color color, string toolTip, string text)
        {
            toolStripStatusDevice.BackColor = color;
            toolStripStatusDevice.ToolTipText = toolTip;
            toolStripStatusDevice.Text = text;
        }

        private void SetState(string text)
        {
            // Callable from any thread; off the UI thread the call is re-posted with BeginInvoke
            // and the label is set there.
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => SetState(text)));
                return;
            }
            toolStripStatusState.Text = text;
        }

        #endregion

        private void OnFormClosed(object sender, FormClosedEventArgs e)
        {
            // The timer and the receive thread are stopped before their sockets are closed, and
            // the log is saved last so the final entries are kept.
            timerLink.Stop();
            m_receiveThread.Stop();
            m_udpData.Close();
            m_udpFind.Close();
            m_udpLink.Close();
            m_logFile.Save();
            // без перекладки при удалении тысяч элементов сетки контактов
            if (m_contDepends != null)
                m_contDepends.SuspendLayout();
        }
    }
}

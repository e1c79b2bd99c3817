/*
 * Runs the configuration program's forms against a Device object serving on the loopback address,
 * after pointing the static Constants at the same address and ports. Most tests save a
 * configuration with incoming and outgoing GOOSE and SV blocks and a contact redirect, open it in
 * MainForm, and click menu items and buttons by name. They then pump messages until the device
 * records the expected rule packets or the status bar changes. Answer handles modal dialogs with a
 * timer while the blocking click runs. Dispose stops the device and deletes the temp folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.XPath;
using IEC61850Device;
using IECForm;
using Xunit;

// Все задания 006 против стенда устройства на 127.0.0.1 (порты 51000/51010/51020)
public class IECFormTests : IDisposable
{
    /// <summary>
    /// Records what the program sends; tests read its Rules keyed by command code, its SvInStreams
    /// and its stored CompMAC.
    /// </summary>
    readonly Device device;
    readonly string dir = Path.Combine(Path.GetTempPath(), "IECFormTests" + Guid.NewGuid().ToString("N"));

    public IECFormTests()
    {
        Directory.CreateDirectory(dir);
        // Constants are static and shared by all forms, so they are set before any form is made
        // and must match the ports the Device starts on below.
        Constants.FindAddress = IPAddress.Loopback;
        Constants.DeviceAddress = "127.0.0.1";
        Constants.Ret61950FindPort = 51000;
        Constants.Ret61950Port = 51010;
        Constants.TestConnectExistPort = 51020;
        device = new Device(IPAddress.Loopback, 51000, 51010, 51020);
        // Started in the constructor so it is listening before any test sends.
        device.Start();
    }

    public void Dispose()
    {
        device.Dispose();
        Directory.Delete(dir, true);
    }

    /// <summary>
    /// Returns quietly on timeout, so a timeout shows up as the caller's next assertion failing.
    /// The 20 ms sleep keeps the loop from spinning.
    /// </summary>
    static void Pump(Func<bool> done, int ms = 5000)
    {
        var sw = Stopwatch.StartNew();
        while (!done() && sw.ElapsedMilliseconds < ms) { Application.DoEvents(); System.Threading.Thread.Sleep(20); }
    }

    /// <summary>Отвечает на модальные окна, открытые за время действия, кнопкой с данным результатом</summary>
    static int Answer(DialogResult result, Action action, Action<Form> fill = null)
    {
        // Counts every modal form seen on each tick, so a form still open on a later tick is
        // counted again.
        int count = 0;
        // A WinForms timer ticks on the UI thread, including inside the modal loop ShowDialog
        // runs, so it can reach dialogs while action() is blocked.
        var timer = new Timer { Interval = 100 };
        timer.Tick += (s, e) =>
        {
            foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
            {
                count++;
                fill?.Invoke(box);
                // Matches a button by its DialogResult or by its caption without the ampersand,
                // for example Yes. With no match the box is closed, which ShowDialog reports as
                // Cancel.
                Button button = box.Controls.OfType<Button>().FirstOrDefault(b => b.DialogResult == result || b.Text.Replace("&", "") == result.ToString());
                if (button != null) button.PerformClick(); else box.Close();
            }
        };
        timer.Start();
        action();
        // Stopped once the action returns, so dialogs opened afterwards are not answered.
        timer.Stop();
        return count;
    }

    /// <summary>
    /// Searches all nested controls; indexing [0] throws if no control has that name.
    /// </summary>
    static T Find<T>(Control c, string name) where T : Control => (T)c.Controls.Find(name, true)[0];

    /// <summary>
    /// Searches menu items and their dropdowns depth-first by name and returns null if none
    /// matches, so Click would then throw.
    /// </summary>
    static ToolStripItem Item(ToolStripItemCollection items, string name) =>
        items.Cast<ToolStripItem>().Select(i => i.Name == name ? i : i is ToolStripMenuItem m ? Item(m.DropDownItems, name) : null).FirstOrDefault(i => i != null);

    static void Click(MainForm f, string menu) => Item(f.MainMenuStrip.Items, menu).PerformClick();

    /// <summary>Конфигурация: входящий и исходящий GOOSE, входящий и исходящий SV, перенаправление входа 1 на выход 3</summary>
    MainForm OpenForm()
    {
        // Input 0 redirects to output 2, and the analog group lists outputs 0 and 4 for its SV
        // stream. The outgoing GOOSE block's MAC ends in 00-01, and the incoming SV block's
        // destination MAC is checked after rules are written.
        var root = XElement.Parse(@"<Root>
 <RetomConfig><IO><Contacts><Inputs><Group Index='0' Title='' Enable='true'><Inputs><Input Num='0' Outs='2'/></Inputs></Group></Inputs></Contacts>
  <Analog><Outputs><Group Index='0' Title='G1'><Output Index='0' Title='Ia'/><Output Index='4' Title='Ua'/><DependsSv><SvCB Id='RET61850_SV1' Enable='true' Outs='0;-1;-1;-1;4;-1;-1;-1'/></DependsSv></Group></Outputs></Analog></IO></RetomConfig>
 <Ret61850 IP='127.0.0.1' MAC='00-1A-2B-3C-4D-5E' MACComp='00-00-00-00-00-00'/>
 <Parameters/>
 <GOOSEIn Enable='true'><IED name='IED1'><GSEControl name='CB1' Enable='true' appID='G1'><Address><P type='MAC-Address'>01-0C-CD-01-00-10</P><P type='APPID'>16</P></Address><DataSet><FCDA ContNum='1'/></DataSet></GSEControl></IED></GOOSEIn>
 <GOOSEOut Enable='true' IEDname='RET_0001'><IED name='RET_0001'><GSEControl name='Control_DataSet1' datSet='DataSet1' appID='RET_GO1' confRev='1' Enable='true'>
  <Address><P type='MAC-Address'>01-0C-CD-01-00-01</P><P type='VLAN-ID'>0</P><P type='VLAN-PRIORITY'>4</P><P type='APPID'>1</P></Address>
  <MinTime>10</MinTime><MaxTime>2000</MaxTime><DataSet><FCDA doName='SPCSO1' ContNum='1' ContType='1'/></DataSet></GSEControl></IED></GOOSEOut>
 <SVIn Enable='true'><SvCB Enable='true' Id='IED1_SV1' DST-MAC='01-0C-CD-04-00-10' APPID='16400'/></SVIn>
 <SVOut Enable='true'/>
</Root>");
        // The Parameters and SVOut sections are filled from default objects' XML before the file
        // is saved.
        root.Element("Parameters").Add(new NominalParams().GetXElement());
        root.Element("SVOut").Add(new SvOut().GetXElement());
        string file = Path.Combine(dir, "config.xml");
        root.Save(file);
        // MainForm takes the device description as an XML string; OpenConfig then loads the saved
        // file.
        var form = new MainForm(new XElement("Retom", new XAttribute("IP", "127.0.0.1")).ToString());
        form.Show();
        form.OpenConfig(file);
        return form;
    }

    [Fact]
    public void FindDevice_ListsStandInFromItsReply()
    {
        // Port 0 lets the system choose a free local port. The one-second receive timeout bounds
        // each wait for a reply.
        using (var udp = new System.Net.Sockets.UdpClient(0) { EnableBroadcast = true })
        using (var dlg = new DlgFinder(udp, new System.Collections.Generic.List<System.Net.NetworkInformation.PhysicalAddress>()))
        {
            udp.Client.ReceiveTimeout = 1000;
            dlg.Show();
            Find<Button>(dlg, "buttonFind").PerformClick();
            var grid = Find<DataGridView>(dlg, "dataGridView1");
            Pump(() => grid.Rows.Count > 0);
            // One reply is listed, with the address and MAC the device sends.
            Assert.Equal(1, grid.Rows.Count);
            Assert.Equal("127.0.0.1", grid.Rows[0].Cells[1].Value.ToString());
            Assert.Equal("00-1A-2B-3C-4D-5E", grid.Rows[0].Cells[2].Value);
            Assert.Equal("1.1.0.1", dlg.ActiveDev.Version);
            Assert.Equal(61850u, dlg.ActiveDev.Number);
            // привязка: после подтверждения устройство помнит MAC компьютера, поиск идёт заново
            grid.CurrentCell = grid.Rows[0].Cells[0];
            // Yes answers the confirmation the association button opens.
            Answer(DialogResult.Yes, () => Find<Button>(dlg, "buttonAssotiation").PerformClick());
            // Waits both for the device to store a non-zero computer MAC and for the repeated
            // search to refill the grid.
            Pump(() => device.CompMAC.Any(b => b != 0) && grid.Rows.Count > 0);
            Assert.NotEqual(new byte[6], device.CompMAC);
            // The MAC the device stored must match what the dialog now reports for the active
            // device.
            Assert.Equal(device.CompMAC, dlg.ActiveDev.CompMAC.GetAddressBytes());
            dlg.Close();
        }
    }

    [Fact]
    public void WriteRules_EachRuleIsAcknowledged()
    {
        var form = OpenForm();
        Click(form, "menuWriteRules");
        // Waits for at least five rules, then checks each expected code arrived.
        Pump(() => device.Rules.Count >= 5);
        foreach (ushort code in new ushort[] { 0x0A10, 0x0A20, 0x0A30, 0x0A40, 0x0A60 })
            Assert.True(device.Rules.ContainsKey(code), code.ToString("X"));
        // перенаправление: запись F0, вход 0, один выход, выход 2
        Assert.Equal(new byte[] { 1, 0xF0, 0, 1, 2 }, device.Rules[0x0A60].Skip(10).ToArray());
        // The one incoming SV stream sent carries the SVIn block's destination MAC from the
        // config.
        Assert.Equal("01-0C-CD-04-00-10", BitConverter.ToString(device.SvInStreams.Single()));
        // Status item 1 reports the device's acknowledgement. Item 0 changes only with the
        // periodic connection check, hence the longer 6000 ms wait below.
        Pump(() => Find<StatusStrip>(form, "statusStrip").Items[1].Text.StartsWith("Принято"));
        Assert.StartsWith("Принято устройством", Find<StatusStrip>(form, "statusStrip").Items[1].Text);
        // проверка связи показывает состояние устройства
        Pump(() => Find<StatusStrip>(form, "statusStrip").Items[0].Text.Contains("ReciveRules"), 6000);
        Assert.Contains("ReciveRules", Find<StatusStrip>(form, "statusStrip").Items[0].Text);
        form.Close();
    }

    [Fact]
    public void ScanSv_AddsSelectedStreamToIncoming()
    {
        var form = OpenForm();
        Click(form, "menuScanSv");
        var grid = Find<DataGridView>(form, "gridScan");
        // Pumps until the scan grid lists the stream the device reports.
        Pump(() => grid.Rows.Count > 0);
        Assert.Equal("IED1_SV1", grid.Rows[0].Cells[2].Value);
        grid.Rows[0].Cells[0].Value = true;
        Find<Button>(form, "buttonAddScanned").PerformClick();
        // The scanned stream has the configured stream's MAC but is added as a second row, and
        // both rows are saved.
        Assert.Equal(2, Find<DataGridView>(form, "gridSvIn").Rows.Count);
        string file = Path.Combine(dir, "saved.xml");
        form.SaveConfig(file);
        Assert.Equal(2, XDocument.Load(file).XPathSelectElements("Root/SVIn/SvCB[@DST-MAC='01-0C-CD-04-00-10']").Count());
        form.Close();
    }

    [Fact]
    public void ContactsTab_RedirectIsSentAndExportedCid()
    {
        var form = OpenForm();
        var tabs = Find<TabControl>(form, "tabControlMain");
        tabs.SelectedTab = tabs.TabPages["tabPageContacts"];
        var contacts = Find<Panel>(form, "panelContacts").Controls.OfType<ContDependsControl>().Single();
        // arrChecks is indexed [input, output]; [0,2] comes from the config's Outs='2', and
        // checking [1,5] adds a second redirect.
        Assert.True(contacts.arrChecks[0, 2].Checked);
        contacts.arrChecks[1, 5].Checked = true;
        Click(form, "menuWriteRules");
        Pump(() => device.Rules.ContainsKey(0x0A60));
        // The redirect rule now holds two entries, one per input, each with one output.
        Assert.Equal(new byte[] { 2, 0xF0, 0, 1, 2, 0xF0, 1, 1, 5 }, device.Rules[0x0A60].Skip(10).ToArray());
        string cid = Path.Combine(dir, "out.cid");
        bool created = false;
        var scl = new SCLCreator(XDocument.Load(SaveTo(form)), cid);
        // шаблон лежит у программы, а не у исполнителя тестов
        typeof(SCLCreator).GetField("m_strTemplateFileName", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .SetValue(scl, Path.Combine(Path.GetDirectoryName(new Uri(typeof(MainForm).Assembly.CodeBase).LocalPath), "Html_61850", "CIDTemplate.xml"));
        // Any modal form shown while the file is created is answered with OK so the call can
        // return.
        Answer(DialogResult.OK, () => created = scl.CreateCIDFile());
        Assert.True(created);
        XNamespace ns = "http://www.iec.ch/61850/2003/SCL";
        var root = XDocument.Load(cid).Root;
        // The IED name, GSE MAC and single FCDA daName come from the outgoing GOOSE block of the
        // saved config.
        Assert.Equal("RET_0001", root.Element(ns + "IED").Attribute("name").Value);
        Assert.Equal("01-0C-CD-01-00-01", root.Descendants(ns + "GSE").Single().Descendants(ns + "P").First().Value);
        Assert.Equal("stVal", root.Descendants(ns + "DataSet").Single().Elements(ns + "FCDA").Single().Attribute("daName").Value);
        form.Close();
    }

    /// <summary>
    /// Every test writes the same file name, but each test has its own folder.
    /// </summary>
    string SaveTo(MainForm form)
    {
        string file = Path.Combine(dir, "saved.xml");
        form.SaveConfig(file);
        return file;
    }

    [Fact]
    public void ScanGooseAndAddGooseOut_GoThroughTheirDialogs()
    {
        var form = OpenForm();
        Click(form, "menuScanGoose");
        var grid = Find<DataGridView>(form, "gridScan");
        Pump(() => grid.Rows.Count > 0);
        // IED1_GOOSE1 is the block the device reports in the scan.
        Assert.Equal("IED1_GOOSE1", grid.Rows[0].Cells[2].Value);
        grid.Rows[0].Cells[0].Value = true;
        // начальный номер контакта из ContStartForm (первый в списке - 9)
        Answer(DialogResult.OK, () => Find<Button>(form, "buttonAddScanned").PerformClick());
        var gooseIn = Find<DataGridView>(form, "gridGooseIn");
        Assert.Equal(2, gooseIn.Rows.Count);
        Assert.Equal("01-0C-CD-01-00-10", gooseIn.Rows[1].Cells[3].Value);
        // Cell 6 holds the start contact 9 chosen in ContStartForm.
        Assert.Equal("9", gooseIn.Rows[1].Cells[6].Value);
        // новый исходящий GOOSE через GooseOutForm получает следующий свободный MAC
        Find<TabControl>(form, "tabControlMain").SelectedIndex = 1;
        // The fill callback sets the contact combo to its second entry before OK is pressed; other
        // modal forms are answered without it.
        Answer(DialogResult.OK, () => Find<Button>(form, "buttonAddGooseOut").PerformClick(),
            box => { if (box is GooseOutForm) Find<ComboBox>(box, "comboBoxCont1").SelectedIndex = 1; });
        var gooseOut = Find<DataGridView>(form, "gridGooseOut");
        Assert.Equal(2, gooseOut.Rows.Count);
        Assert.Equal("01-0C-CD-01-00-02", gooseOut.Rows[1].Cells[4].Value);
        form.Close();
    }

    [Fact]
    public void EditGooseOut_WithUnreadableVlanIdOpensItsDialog()
    {
        var form = OpenForm();
        Find<TabControl>(form, "tabControlMain").SelectedIndex = 1;
        var grid = Find<DataGridView>(form, "gridGooseOut");
        // VLAN-ID не число: чтение прерывается сообщением, окно правки всё равно открывается
        ((XElement)grid.Rows[0].Tag).XPathSelectElement("Address/P[@type='VLAN-ID']").Value = "x";
        grid.CurrentCell = grid.Rows[0].Cells[1];
        bool opened = false;
        // Cancel closes the edit dialog unchanged; opened is set if any answered modal form was a
        // GooseOutForm.
        Answer(DialogResult.Cancel, () => Find<Button>(form, "buttonEditGooseOut").PerformClick(),
            box => opened |= box is GooseOutForm);
        Assert.True(opened);
        form.Close();
    }

    [Fact]
    public void ContStartForm_OkTakesOnlyANumber()
    {
        using (var dlg = new ContStartForm())
        {
            dlg.Show();
            // With the number empty, OK must leave the dialog open and its result unset.
            Find<ComboBox>(dlg, "comboBoxStartContNum").Text = "";
            Find<Button>(dlg, "buttonOK").PerformClick();
            Assert.NotEqual(DialogResult.OK, dlg.DialogResult);
            Assert.True(dlg.Visible);
        }
    }

    [Fact]
    public void SequenceCommands_SendStopAndSwitchBank()
    {
        var form = OpenForm();
        ((ToolStripTextBox)Item(form.MainMenuStrip.Items, "toolStripTextBoxBank")).Text = "3";
        // The bank number comes from the toolbar text box; the switch rule's data after its first
        // ten bytes starts with that 3.
        Click(form, "menuSeqSwitchBank");
        Click(form, "menuSeqStop");
        // Waits until the device has recorded both commands.
        Pump(() => device.Rules.ContainsKey(0x0A46) && device.Rules.ContainsKey(0x0A45));
        Assert.Equal(new byte[] { 3, 0 }, device.Rules[0x0A46].Skip(10).ToArray());
        Assert.True(device.Rules.ContainsKey(0x0A45));
        form.Close();
    }

    [Fact]
    public void SendBanks_BuildsStreamFromAnalogGroup()
    {
        var form = OpenForm();
        string file = Path.Combine(dir, "banks.xml");
        // One group holding one bank, with time 2 and one output of amplitude 5.
        new XElement("SVBanks", new XElement("Group", new XAttribute("Num", 0),
            new XElement("Bank", new XAttribute("Num", 1), new XAttribute("Time", "2"),
                new XElement("Output", new XAttribute("Num", 0), new XAttribute("Ampl", "5"), new XAttribute("Phase", "0"))))).Save(file);
        // SendBanks reads the file and sends the bank rule; the wait ends when its code arrives.
        form.SendBanks(file);
        Pump(() => device.Rules.ContainsKey(0x0A41));
        // MAC компьютера, 1 поток: F0, MAC потока, 1 банк
        byte[] rule = device.Rules[0x0A41];
        Assert.Equal(new byte[] { 1, 0xF0, 0x01, 0x0C, 0xCD, 0x04, 0x00, 0x01, 1, 241 }, rule.Skip(10).Take(10).ToArray());
        form.Close();
    }

    [Fact]
    public void SendBanks_LeavesOutBankWithUnreadableTime()
    {
        var form = OpenForm();
        string file = Path.Combine(dir, "banks.xml");
        // Writes banks with the given times and removes the earlier rule so the wait sees only the
        // new packet, which it returns.
        Func<string[], byte[]> send = times =>
        {
            new XElement("SVBanks", new XElement("Group", new XAttribute("Num", 0),
                times.Select((t, i) => new XElement("Bank", new XAttribute("Num", i + 1), new XAttribute("Time", t),
                    new XElement("Output", new XAttribute("Num", 0), new XAttribute("Ampl", "5"), new XAttribute("Phase", "0")))))).Save(file);
            device.Rules.Remove(0x0A41);
            form.SendBanks(file);
            Pump(() => device.Rules.ContainsKey(0x0A41));
            return device.Rules[0x0A41];
        };
        byte[] one = send(new[] { "2" });
        // второй банк с нечитаемым временем пропускается целиком: пакет тот же, что с одним банком
        Assert.Equal(one, send(new[] { "2", "x" }));
        form.Close();
    }

    [Fact]
    public void StartStop_ShowsIncomingSvAndWritesLog()
    {
        var form = OpenForm();
        Click(form, "menuWriteRules");
        // Rules are written and one acknowledged before streaming starts.
        Pump(() => device.Rules.ContainsKey(0x0A30));
        Click(form, "menuShowSvIn");
        // The log file is set before Start, and Stop must leave a Data element carrying both time
        // stamps.
        form.LogFileName = Path.Combine(dir, "log.xml");
        Click(form, "menuStart");
        var svForm = Application.OpenForms.OfType<SVInVectorDiagramm>().Single();
        var grid = Find<DataGridView>(svForm, "dataGridView1");
        // The value's format follows the current culture, so commas are turned into dots before
        // comparing.
        Pump(() => (grid.Rows[3].Cells[1].Value as string ?? "").StartsWith("5"));
        Assert.StartsWith("5.00/", grid.Rows[3].Cells[1].Value.ToString().Replace(',', '.'));
        Click(form, "menuStop");
        var log = XDocument.Load(form.LogFileName).Root.Element("Data");
        Assert.NotNull(log.Attribute("StartTime"));
        Assert.NotNull(log.Attribute("StopTime"));
        svForm.Close();
        form.Close();
    }

    [Fact]
    public void IECFormModule_ExportedThroughMefOpensMainForm()
    {
        // MEF composes the module's assembly, and GetExportedValue returns its one export of
        // IIECFormModule. ShowDialog returns here with MainForm still open, so the form is found
        // among open forms.
        var catalog = new System.ComponentModel.Composition.Hosting.AssemblyCatalog(typeof(IECFormModule.IECFormModule).Assembly);
        var module = new System.ComponentModel.Composition.Hosting.CompositionContainer(catalog).GetExportedValue<RetBase.Tools.IIECFormModule>();
        module.ShowDialog(new XElement("Retom", new XAttribute("IP", "127.0.0.1")).ToString());
        var form = Application.OpenForms.OfType<MainForm>().Single();
        Assert.True(form.Visible);
        form.Close();
    }
}

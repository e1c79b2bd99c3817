/*
 * Tests the GOOSE viewer on a capture that GooseCapture writes into a fresh temp folder per test.
 * The PCAP reader and packet decoder are called directly, and ASN.1 data and UTC time parsing run
 * on hand-built bytes. The form is driven through the Forms helpers, which pump messages until the
 * background load reports completion and call private handlers. The capture holds four records,
 * three of them listed GOOSE frames; the filter test shows their APPIDs are 1, 2 and 1.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GooseView;
using Xunit;
using static Forms;

public class GooseViewTests : IDisposable
{
    /// <summary>
    /// A unique folder per instance, so each test writes and deletes its own capture.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "gooseview" + Guid.NewGuid().ToString("N"));
    readonly string pcap;

    public GooseViewTests()
    {
        Directory.CreateDirectory(dir);
        pcap = Path.Combine(dir, "goose.pcap");
        GooseCapture.Write(pcap);
    }

    public void Dispose() { Directory.Delete(dir, true); }

    [Fact]
    public void DumpReadsRecordsAndDecoderReadsGoose()
    {
        var dump = new PCAP.Dump();
        Assert.Equal(PCAP.Dump.LoadResult.Ok, dump.Load(pcap));
        Assert.Equal(4, dump.Packets.Count);
        Assert.Equal(new DateTime(2020, 9, 13, 12, 26, 41, 250), dump.Packets[1].TimeStamp);
        // Packet is built from the raw frame bytes and the timestamp in ticks; the second record
        // is built without a time because only Proto is checked.
        var packet = new Decoder.Packet(dump.Packets[0].Data, dump.Packets[0].TimeStamp.Ticks);
        Assert.Equal(5, packet.VLan.ID);
        ASN.PacketGoose goose = packet.Content;
        Assert.Equal("IED1CTRL/LLN0$GO$gcb1", goose.GoosePdu.GocbRef);
        // Each entry's Content has a type that depends on the entry: bool, bool array, int, a list
        // of entries or string. The casts fail the test if the decoder returns another type.
        var data = goose.GoosePdu.allData;
        Assert.True(data[0].Content);
        Assert.Equal(new[] { false, true }, (bool[])data[1].Content);
        Assert.Equal(-5, (int)data[2].Content);
        // Entry 3 is a structure, so its Content is itself a list of entries and member 1 holds
        // the float.
        Assert.Equal(1.5f, (float)data[3].Content[1].Content);
        Assert.Equal("ok", (string)data[5].Content);
        Assert.Equal(0x0806, new Decoder.Packet(dump.Packets[1].Data).Proto);

        // Overwriting the file with 24 zero bytes, only a file header's length, makes the same
        // Dump report Fail instead of throwing.
        File.WriteAllBytes(pcap, new byte[24]);
        Assert.Equal(PCAP.Dump.LoadResult.Fail, dump.Load(pcap));
    }

    [Fact]
    public void DataSetEntryWithEmptyVisibleStringIsRead()
    {
        // a structure of a visible string of length 0 and boolean true
        var data = (System.Collections.Generic.List<ASN.Data>)new ASN.Data(2, new byte[] { 0x8A, 0x00, 0x83, 0x01, 0x01 }, 0, 5).Content;
        // A length byte of 0 must still give an entry, and parsing must go on to the boolean after
        // it.
        Assert.Equal(2, data.Count);
        Assert.Equal(ASN.DataType.visible_string, data[0].type);
        Assert.True(data[1].Content);
    }

    [Fact]
    public void UtcTimeReadsFractionAndQualityOctet()
    {
        // 13.09.2020 22:13:20, fraction 0x4CCCCD = .3 s, quality 0x2A: ClockNotSynchronized, accuracy 10
        var t = new ASN.UtcTime(new byte[] { 0x5F, 0x5E, 0x99, 0x80, 0x4C, 0xCC, 0xCD, 0x2A }, 0);
        Assert.Equal(new DateTime(2020, 9, 13, 22, 13, 20, 300), t.Time);
        Assert.False(t.ClockFailure);
        Assert.True(t.ClockNotSync);
        Assert.False(t.LeapSecondsKnown);
        Assert.Equal(10, t.Accuracy);
    }

    [Fact]
    public void ListsGoosePacketsAndShowsDetails()
    {
        using (var form = Open(pcap))
        {
            var list = F<CheckedListBox>(form, "GooseListView");
            // Waits until all three GOOSE entries are listed before selecting the first one.
            Pump(() => list.Items.Count == 3);
            // Selecting an entry fills GooseTreeView with its decoded fields; Flatten walks every
            // level so the assertions need no node paths.
            list.SelectedIndex = 0;
            var texts = F<TreeView>(form, "GooseTreeView").Nodes.Cast<TreeNode>().SelectMany(Flatten).Select(n => n.Text).ToList();
            Assert.Contains("VLan: ID=5 Priority=4 CFI=False", texts);
            Assert.Contains("APPID: 1", texts);
            Assert.Contains("integer: -5", texts);
            Assert.Contains("Visisble string: ok", texts);
        }
    }

    [Fact]
    public void SecondLoadDuringFirstListsOnlyTheSecondFile()
    {
        // the first file repeats the capture's records 2000 times, so its worker is still running
        var bytes = File.ReadAllBytes(pcap);
        string big = Path.Combine(dir, "big.pcap");
        // The 24 header bytes are copied once and only the record bytes are repeated, so the
        // result is still one readable capture.
        File.WriteAllBytes(big, bytes.Take(24).Concat(Enumerable.Repeat(bytes.Skip(24), 2000).SelectMany(b => b)).ToArray());
        using (var form = new GooseViewForm())
        {
            form.Show();
            // Two LoadFile calls back to back, so the second load starts while the first file's
            // worker is still reading.
            Call(form, "LoadFile", big);
            Call(form, "LoadFile", pcap);
            Pump(() => F<Label>(form, "StatusLabel").Text == pcap + ": loading complete");
            // After the second file reports completion, messages are pumped two more seconds so
            // any late results from the first worker would reach the list and status before the
            // checks.
            var end = DateTime.Now.AddSeconds(2);
            while (DateTime.Now < end)
                Application.DoEvents();
            // Exactly three entries, numbered from [0], show the first file's packets were
            // dropped, and the status must still name the second file.
            Assert.Equal(new[] { "[0]", "[1]", "[2]" }, F<CheckedListBox>(form, "GooseListView").Items.Cast<string>().Select(s => s.Substring(0, 3)));
            Assert.Equal(pcap + ": loading complete", F<Label>(form, "StatusLabel").Text);
        }
    }

    /// <summary>
    /// Yields a node and then all its descendants, depth-first.
    /// </summary>
    static System.Collections.Generic.IEnumerable<TreeNode> Flatten(TreeNode n)
    {
        return new[] { n }.Concat(n.Nodes.Cast<TreeNode>().SelectMany(Flatten));
    }

    [Fact]
    public void ChecksAllThenNone()
    {
        using (var form = Open(pcap))
        {
            var list = F<CheckedListBox>(form, "GooseListView");
            // One button toggles: the first click checks all three entries, the second clears
            // them.
            Call(form, "CheckButton_Click", null, EventArgs.Empty);
            Assert.Equal(3, list.CheckedItems.Count);
            Call(form, "CheckButton_Click", null, EventArgs.Empty);
            Assert.Empty(list.CheckedItems);
        }
    }

    [Fact]
    public void FilterDialogChecksMatchingPackets()
    {
        using (var form = Open(pcap))
        {
            var list = F<CheckedListBox>(form, "GooseListView");
            list.SelectedIndex = 0;   // prefills the filter with packet 0
            string appid = "1";
            // FilterButton_Click blocks in the dialog's modal loop. This timer ticks inside that
            // loop, finds the visible FilterForm, sets APPID and clicks OK. It stops itself so it
            // fires once per dialog.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var dialog = Application.OpenForms.OfType<FilterForm>().FirstOrDefault(f => f.Visible);
                if (dialog == null) return;
                timer.Stop();
                F<TextBox>(dialog, "APPIDTextBox").Text = appid;
                F<Button>(dialog, "OkButton").PerformClick();
            };
            timer.Start();
            Call(form, "FilterButton_Click", null, EventArgs.Empty);
            // Packets 0 and 2 carry APPID 1.
            Assert.Equal(new[] { 0, 2 }, list.CheckedIndices.Cast<int>());

            list.SelectedIndex = -1;   // resets the filter: every field ignored
            // The lambda reads appid when it ticks, so changing it before restarting the timer
            // makes the second dialog filter on 2, checking only packet 1.
            appid = "2";
            timer.Start();
            Call(form, "FilterButton_Click", null, EventArgs.Empty);
            Assert.Equal(new[] { 1 }, list.CheckedIndices.Cast<int>());
        }
    }

    [Fact]
    public void ExportsCheckedBlocksAndCloses()
    {
        // Not in a using block; the export sets DialogResult, and the form is disposed at the end.
        var form = Open(pcap);
        F<CheckedListBox>(form, "GooseListView").SetItemChecked(1, true);
        Call(form, "ExportButton_Click", null, EventArgs.Empty);
        Assert.Equal(DialogResult.OK, form.DialogResult);
        Assert.Single(form.ExportTree.Nodes);
        // ExportTree holds one node per checked entry, with child nodes keyed goose and appid.
        Assert.Equal("APPID: 2", form.ExportTree.Nodes[0].Nodes["goose"].Nodes["appid"].Text);
        form.Dispose();
    }
}

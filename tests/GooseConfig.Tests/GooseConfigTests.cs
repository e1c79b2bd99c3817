/*
 * Drives the GOOSE configuration form through its private controls and handlers after filling it
 * with blocks taken from a generated capture opened in the viewer. Each test gets its own temp
 * folder holding the capture and a shown form whose tree the constructor has already filled, and
 * Dispose removes both. Tests read block settings through each GooseNode's value list and edit
 * them through the values grid and its end-edit handler. They then check the XML that
 * CreateXDocument builds, often by loading it into a second form.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using GooseConfig;
using Xunit;
using static Forms;

public class GooseConfigTests : IDisposable
{
    /// <summary>
    /// A unique folder per test instance, so no two instances share the capture or a saved config.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "gooseconfig" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Starts from an empty root element. The last argument is true here and false in the tests
    /// that build their own second form.
    /// </summary>
    readonly GooseConfigForm form = new GooseConfigForm(new XElement("ds"), "RET_00012", true);
    readonly TreeView tree;

    /// <summary>Takes both publishers from a capture, publisher 1 in two frames, as the capture button does after the viewer's export.</summary>
    public GooseConfigTests()
    {
        Directory.CreateDirectory(dir);
        string pcap = Path.Combine(dir, "goose.pcap");
        GooseCapture.Write(pcap);
        // Shown before its controls are fetched and filled, as when a user works with it.
        form.Show();
        tree = F<TreeView>(form, "GooseTree");
        // Runs in the constructor, so every test starts with both blocks already in the tree.
        TakeFromCapture(form);
    }

    /// <summary>
    /// Opens the capture in the viewer, checks its first three list entries and exports them, then
    /// hands the export tree to AddFromExport. Three frames from two publishers collapse into two
    /// blocks. The viewer is disposed once its export tree has been taken.
    /// </summary>
    void TakeFromCapture(GooseConfigForm into)
    {
        using (var view = Open(Path.Combine(dir, "goose.pcap")))
        {
            var list = F<CheckedListBox>(view, "GooseListView");
            list.SetItemChecked(0, true);
            list.SetItemChecked(1, true);
            list.SetItemChecked(2, true);
            // The export must run first because AddFromExport reads view.ExportTree, which the
            // export fills.
            Call(view, "ExportButton_Click", null, EventArgs.Empty);
            Call(into, "AddFromExport", view.ExportTree);
        }
    }

    public void Dispose() { form.Dispose(); Directory.Delete(dir, true); }

    /// <summary>
    /// Finds a setting by key in the node's ValsList. First throws when the key is absent, so a
    /// missing setting fails the test instead of yielding null.
    /// </summary>
    static string Val(TreeNode node, string key)
    {
        return ((GooseConfigForm.GooseNode)node).ValsList.First(v => v.Key == key).Value;
    }

    [Fact]
    public void TakesBlocksFromCapture()
    {
        // Publisher 1's two frames merge into block 0, so three checked frames give two top-level
        // nodes.
        Assert.Equal(2, tree.Nodes.Count);
        Assert.Equal("IED2CTRL", Val(tree.Nodes[1], "IEDname"));
        Assert.Equal("2", Val(tree.Nodes[1], "APPID"));
        Assert.Equal("01:0C:CD:01:00:02", Val(tree.Nodes[1], "MAC-Address"));
        Assert.Equal("5", Val(tree.Nodes[0], "VLAN-ID"));
        // Block 0's first child lists seven entries; the fourth is a structure holding two
        // members.
        Assert.Equal(7, tree.Nodes[0].Nodes[0].Nodes.Count);
        Assert.Equal("Data DS4", tree.Nodes[0].Nodes[0].Nodes[3].Text);
        Assert.Equal(2, tree.Nodes[0].Nodes[0].Nodes[3].Nodes.Count);
    }

    [Fact]
    public void EditedConfigurationIsWrittenAndReadsBack()
    {
        // Selecting a node fills ValuesGrid with its settings. Setting a cell's Value from code
        // does not raise CellEndEdit, so the handler is called by hand to store the edit.
        tree.SelectedNode = tree.Nodes[1].Nodes[0].Nodes[0];
        var grid = F<DataGridView>(form, "ValuesGrid");
        grid.Rows[1].Cells[1].Value = "3";
        Call(form, "ValuesGrid_CellEndEdit", null, new DataGridViewCellEventArgs(1, 1));
        string file = Path.Combine(dir, "config.xml");
        form.CreateXDocument().Save(file);

        // Last() is the second IED, the block edited above; its GSEControl must carry ldInst and
        // name.
        var gse = XDocument.Load(file).Root.Element("GOOSEIn").Elements("IED").Last().Element("GSEControl");
        Assert.Equal("CTRL", (string)gse.Attribute("ldInst"));
        Assert.Equal("Control_DataSet1", (string)gse.Attribute("name"));

        // A new form loaded from the saved root proves the round trip: both APPIDs, the MAC,
        // ldInst, the edited value 3 and block 0's untouched 0 must come back.
        var read = new GooseConfigForm(XDocument.Load(file).Root, "RET_00012", true);
        var back = F<TreeView>(read, "GooseTree");
        Assert.Equal(2, back.Nodes.Count);
        Assert.Equal("1", Val(back.Nodes[0], "APPID"));
        Assert.Equal("2", Val(back.Nodes[1], "APPID"));
        Assert.Equal("01:0C:CD:01:00:02", Val(back.Nodes[1], "MAC-Address"));
        Assert.Equal("CTRL", Val(back.Nodes[1], "ldInst"));
        Assert.Equal("3", Val(back.Nodes[1].Nodes[0].Nodes[0], "contacts"));
        Assert.Equal("0", Val(back.Nodes[0].Nodes[0].Nodes[0], "contacts"));
        Assert.Equal("unsigned DA5", back.Nodes[1].Nodes[0].Nodes[3].Nodes[0].Text);
        read.Dispose();
    }

    [Fact]
    public void OutgoingConfigurationWritesTheBlocksVlanId()
    {
        // Built with false, unlike the class's shared form; the VLAN-ID written for block 0 must
        // be 5, the value its capture frame carried.
        var outgoing = new GooseConfigForm(new XElement("ds"), "RET_00012", false);
        TakeFromCapture(outgoing);
        // Element takes the first IED and first GSEControl, so this reads block 0's address
        // parameters.
        var address = outgoing.CreateXDocument().Root.Element("GOOSEIn").Element("IED").Element("GSEControl").Element("Address").Elements("P").ToList();
        Assert.Equal("5", address.Single(p => (string)p.Attribute("type") == "tP_VLAN-ID").Value);
        Assert.Equal("1", address.Single(p => (string)p.Attribute("type") == "tP_APPID").Value);
        outgoing.Dispose();
    }

    [Fact]
    public void SecondBlockIsWrittenWithItsOwnSettings()
    {
        var outgoing = new GooseConfigForm(new XElement("ds"), "RET_00012", false);
        // Shown because this test selects a tree node and edits the grid, unlike the previous one.
        outgoing.Show();
        TakeFromCapture(outgoing);
        var blocks = F<TreeView>(outgoing, "GooseTree");
        blocks.SelectedNode = blocks.Nodes[1];
        // Edits row 4 of block 1 only. The loop then checks that Enable, confRev and both VLAN
        // settings of block 1 match after save and reload.
        F<DataGridView>(outgoing, "ValuesGrid").Rows[4].Cells[1].Value = "false";
        Call(outgoing, "ValuesGrid_CellEndEdit", null, new DataGridViewCellEventArgs(1, 4));

        var read = new GooseConfigForm(outgoing.CreateXDocument().Root, "RET_00012", false);
        var back = F<TreeView>(read, "GooseTree");
        foreach (string key in new[] { "Enable", "confRev", "VLAN-ID", "VLAN-PRIORITY" })
            Assert.Equal(Val(blocks.Nodes[1], key), Val(back.Nodes[1], key));
        read.Dispose();
        outgoing.Dispose();
    }

    [Fact]
    public void DeletesTheWholeBlock()
    {
        // Selects a member deep inside block 0's structure entry; deleting it removes all of block
        // 0, leaving the APPID 2 block alone.
        tree.SelectedNode = tree.Nodes[0].Nodes[0].Nodes[3].Nodes[1];
        Call(form, "DeleteButton_Click", null, EventArgs.Empty);
        Assert.Single(tree.Nodes);
        Assert.Equal("2", Val(tree.Nodes[0], "APPID"));
    }
}

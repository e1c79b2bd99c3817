/*
 * Loads a PCAP capture on a background worker, keeps only frames with EtherType 0x88B8 (GOOSE) as
 * Packet objects in GooseCollection, and lists them in the checked list, where list item n stands
 * for GooseCollection[n]. Every control update from the worker is posted to the UI thread with
 * BeginInvoke, and each post checks that its collection is still the current one, so a newer load
 * supersedes an older one. Selecting an item rebuilds the detail tree and prefills the filter
 * dialog. The filter result sets the check marks. Export copies the checked packets into a
 * detached TreeView and raises ExportCompleteEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using Decoder;

namespace GooseView
{
    public partial class GooseViewForm : Form
    {
        /// <summary>
        /// The worker thread reads this for the dump and for status text; LoadFile sets it before
        /// starting the worker.
        /// </summary>
        string LoadFileName;
        /// <summary>
        /// Null until the first export; each export replaces it with a new tree.
        /// </summary>
        public TreeView ExportTree { get { return _exporttree; } }
        /// <summary>
        /// One dialog instance is reused, so its FilterValue persists between openings and
        /// selections overwrite it.
        /// </summary>
        FilterForm filterform=new FilterForm();
        TreeView _exporttree;
        /// <summary>
        /// Replaced on every load; the worker compares its own reference with this field to tell
        /// whether its load is still current.
        /// </summary>
        List<Packet> GooseCollection = new List<Packet>();

        public event EventHandler<SimpleEventArgs> ExportCompleteEvent;
        protected virtual void OnExportCompleteEvent(SimpleEventArgs e)
        {
            // Copying the delegate first keeps a subscriber that unsubscribes between the null
            // check and the call from causing a null invocation.
            var handler = ExportCompleteEvent;
            if (handler != null)
            {
                // Message is overwritten with "ok" whatever the caller passed, and only when there
                // is a subscriber.
                e.Message = "ok";
                handler(this, e);
            }
        }

        public GooseViewForm(string filename="")
        {
            InitializeComponent();
            DialogResult = DialogResult.None;
            // File.Exists is false for the default empty name, so the form then opens empty and an
            // export does not close it.
            if (!File.Exists(filename)) return;
            if(filename.Length>0)
            {
                // When opened with a file, the first export completes the form as a dialog with
                // DialogResult.OK.
                ExportCompleteEvent += (sender, e) => { DialogResult = DialogResult.OK;  Close(); };
                // The worker posts to the controls, which needs their handles: load once shown.
                Shown += (sender, e) => LoadFile(filename);
            }
        }

        private void LoadButton_Click(object sender, EventArgs e)
        {
            // The load itself starts from the FileOk handler, so cancelling the dialog leaves the
            // current data in place.
            openFileDialog.ShowDialog();
        }

        private void openFileDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            LoadFile(openFileDialog.FileName);
        }

        private void LoadFile(string filename)
        {
            LoadFileName = filename;
            StatusLabel.Text = "loading " + filename;
            LoadProgressBar.Visible = true;
            LoadProgressBar.Value = 0;
            // Each load fills a new collection, and the list and tree are cleared on the UI thread
            // before its worker starts. A worker of an earlier load still running no longer owns
            // GooseCollection: it stops and its list items are dropped.
            GooseCollection = new List<Packet>();
            GooseListView.Items.Clear();
            GooseTreeView.Nodes.Clear();
            var bgWorker = new System.ComponentModel.BackgroundWorker();
            bgWorker.WorkerSupportsCancellation = true;
            bgWorker.DoWork += dowork;
            bgWorker.WorkerReportsProgress = true;
            // The collection is passed as the argument, so the worker keeps its own reference even
            // after a later load replaces GooseCollection.
            bgWorker.RunWorkerAsync(GooseCollection);
        }

        private void dowork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                PCapLoad((List<Packet>)e.Argument);
            }
            catch (Exception err)
            {
                MessageBox.Show("dowork: "+err.Message);
                // Lets a caller that showed this form as a dialog see the failure as Abort.
                DialogResult = DialogResult.Abort;
            }
            // The work is always marked as cancelled, whether or not loading succeeded; only
            // DoWork is attached to the worker.
            e.Cancel = true;
        }

        private delegate void SetAction();
        /// <summary>
        /// These delegates carry one argument through BeginInvoke, so a worker value is handed to a
        /// UI-thread lambda.
        /// </summary>
        private delegate void SetBool(bool b);
        private delegate void SetString(string s);
        private delegate void SetInteger(int d);
        /// <summary>
        /// Touches the list control, so it must run on the UI thread; the worker reaches it only
        /// through BeginInvoke.
        /// </summary>
        public void AddString(string str)
        {
            GooseListView.Items.Add(str);
        }

        private void PCapLoad(List<Packet> collection)
        {
            var dump = new PCAP.Dump();
            // Dump reports progress from the worker thread, so both values are read from the dump
            // and posted to the controls rather than set directly.
            dump.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler((sender, e) =>
            {
                if (collection != GooseCollection) return;
                StatusLabel.BeginInvoke(new SetString((s) => StatusLabel.Text = s), dump.UserState);
                LoadProgressBar.BeginInvoke(new SetInteger((d) => LoadProgressBar.Value = d), dump.ReportPercentage);
            });
            // On failure only the status text changes; the progress bar stays visible at its last
            // value.
            if(dump.Load(LoadFileName)==PCAP.Dump.LoadResult.Fail)
            {
                StatusLabel.BeginInvoke(new SetString((s) => StatusLabel.Text = s), LoadFileName + " loading failed");
                return;
            }
            if (collection != GooseCollection) return;
            StatusLabel.BeginInvoke(new SetString((s) => StatusLabel.Text = s), LoadFileName+": filtering goose packets");
            int i, persent, oldpersent;
            Packet packet;
            oldpersent = 0;
            for (i = 0; i < dump.Packets.Count; i++)
            {
                packet = new Packet(dump.Packets[i].Data, dump.Packets[i].TimeStamp.Ticks);
                // 0x88B8 is the EtherType assigned to IEC 61850 GOOSE; all other frames are
                // dropped.
                if (packet.Proto == 0x88b8)
                    collection.Add(packet);
                // With 3 packets this gives 33, 66, then 100, and a post is made only when the
                // whole percent changes, so at most 100 updates reach the UI.
                persent = (100 * (i + 1)) / dump.Packets.Count;
                if (persent != oldpersent)
                {
                    LoadProgressBar.BeginInvoke(new SetInteger((d) => LoadProgressBar.Value = d), persent);
                    oldpersent = persent;
                }
            }
            if (collection != GooseCollection) return;
            StatusLabel.BeginInvoke(new SetString((s) => StatusLabel.Text = s), LoadFileName + ": loading goose list view");
            int n, m;
            m = 0;
            for (n = 0; n < collection.Count; n++)
            {
                // The check runs on the UI thread when the post executes, so items from a
                // superseded load are dropped even if queued before the new load began. Items
                // arrive in order, which keeps list index n equal to collection index n.
                GooseListView.BeginInvoke(new SetString((s) => { if (collection == GooseCollection) AddString(s); }),
                    string.Format("[{0}] {1}", n, collection[n].ToString()));
                // This restarts the bar from 0 for the second pass. The loop body only runs when
                // the collection is non-empty, so the division never sees zero.
                persent = (100 * (n + 1)) / collection.Count;
                if (persent != m)
                {
                    LoadProgressBar.BeginInvoke(new SetInteger((d) => LoadProgressBar.Value = d), persent);
                    m = persent;
                }
            }
            if (collection != GooseCollection) return;
            LoadProgressBar.BeginInvoke(new SetBool((b) => LoadProgressBar.Visible = b), false);
            StatusLabel.BeginInvoke(new SetString((s) => StatusLabel.Text = s), LoadFileName + ": loading complete");
        }

        private void GooseListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            DetailView(GooseListView.SelectedIndex);
            // -1 means no selection (for example, after the list is cleared), and the filter is
            // reset to match everything.
            if (GooseListView.SelectedIndex == -1)
            {
                // The string fields must be empty rather than null, because CheckByFilter reads
                // their Length; null and empty both mean "don't filter on this field".
                filterform.FilterValue = new FilterForm.FilterStruct
                {
                    APPID = null,
                    datSet = "",
                    Destination = null,
                    GoCBRef = "",
                    GoID = "",
                    Source = null,
                    Test = null
                };
                return;
            }
            var i = GooseListView.SelectedIndex;
            // Prefills the filter with every field of the selected packet, so opening the filter
            // next matches packets identical to it.
            filterform.FilterValue = new FilterForm.FilterStruct
            {
                Source = GooseCollection[i].Source,
                Destination = GooseCollection[i].Destination,
                APPID = ((ASN.PacketGoose)GooseCollection[i].Content).APPID,
                GoCBRef = ((ASN.PacketGoose)GooseCollection[i].Content).GoosePdu.GocbRef,
                datSet = ((ASN.PacketGoose)GooseCollection[i].Content).GoosePdu.datSet,
                GoID = ((ASN.PacketGoose)GooseCollection[i].Content).GoosePdu.GoID,
                Test = ((ASN.PacketGoose)GooseCollection[i].Content).GoosePdu.test
            };
        }

        private void DetailView(int index)
        {
            // The tree always shows at most one packet; it is cleared before the new one is added.
            GooseTreeView.Nodes.Clear();
            if (index == -1)
                return;
            AddGooseToPacketNode(GooseCollection[index], GooseTreeView.Nodes);
        }

        /// <summary>
        /// Builds the fields of one packet under Nodes; used both for the detail view and, once per
        /// checked packet, for the export tree.
        /// </summary>
        private void AddGooseToPacketNode(Packet Z,TreeNodeCollection Nodes)
        {
            Nodes.Add("timestamp", "timestamp: " + Z.Timestamp.TimeOfDay.ToString());
            // Pairs of characters are joined with dashes, e.g. "0A1B2C3D4E5F" becomes
            // "0A-1B-2C-3D-4E-5F"; the address string must have at least two characters and an
            // even length, or Substring throws.
            var str = Z.Source.ToString().Substring(0, 2);
            for (var i = 2; i < Z.Source.ToString().Length; i += 2)
                str += "-" + Z.Source.ToString().Substring(i, 2);
            Nodes.Add("source", "source: " + str);
            str = Z.Destination.ToString().Substring(0, 2);
            for (var i = 2; i < Z.Destination.ToString().Length; i += 2)
                str += "-" + Z.Destination.ToString().Substring(i, 2);
            Nodes.Add("destiantion", "destination: " + str);
            // Prints the value in hex, right-aligned to four characters, e.g. 0x88B8.
            Nodes.Add("proto", string.Format("proto: 0x{0,4:X}", Z.Proto));
            if (Z.VLan != null)
                Nodes.Add("vlan", "VLan: " + Z.VLan);
            Nodes.Add("goose", "GooseData");
            ASN.PacketGoose goose = Z.Content;
            // Keyed lookup returns the first node with that key; the nodes collection is new or
            // just cleared, so "goose" is unique here.
            var NodesGooseData = Nodes["goose"];
            NodesGooseData.Nodes.Add("appid", "APPID: " + goose.APPID.ToString());
            NodesGooseData.Nodes.Add("length", "Length: " + goose.Length.ToString());
            NodesGooseData.Nodes.Add("reserved1", "Reserved1: " + goose.Reserved1.ToString());
            NodesGooseData.Nodes.Add("reserved2", "Reserved2: " + goose.Reserved2.ToString());
            NodesGooseData.Nodes.Add("goosepdu", "GoosePdu");
            var pdu = goose.GoosePdu;
            // WinForms key lookup ignores case, so "GoosePdu" finds the node added with key
            // "goosepdu".
            var NodesGoosePdu = NodesGooseData.Nodes["GoosePdu"];
            NodesGoosePdu.Nodes.Add("gocbref", "GoCBRef: " + pdu.GocbRef);
            NodesGoosePdu.Nodes.Add("tatl", "timeAllowedToLive: " + pdu.timeAllowedToLive);
            NodesGoosePdu.Nodes.Add("datset", "datSet: " + pdu.datSet);
            NodesGoosePdu.Nodes.Add("goid", "GoID: " + pdu.GoID);
            AddUtctimeNode(pdu.T,NodesGoosePdu);
            NodesGoosePdu.Nodes.Add("stnum", "stNum: " + pdu.stNum);
            NodesGoosePdu.Nodes.Add("sqnum", "sqNum: " + pdu.sqNum);
            NodesGoosePdu.Nodes.Add("test", "test: " + pdu.test.ToString());
            NodesGoosePdu.Nodes.Add("confrev", "confRev: " + pdu.confRev);
            NodesGoosePdu.Nodes.Add("ndscom", "ndsCom: " + pdu.needsCommissioning.ToString());
            NodesGoosePdu.Nodes.Add("numdatsetentries", "numDatSetEntries: " + pdu.numDataSetEntries.ToString());
            AddStructureNode(pdu.allData, NodesGoosePdu);
            NodesGoosePdu.Expand();
            NodesGooseData.Expand();
        }

        /// <summary>
        /// Content is passed unconverted to methods with different parameter types, so its runtime
        /// type must fit the method chosen for each case; null content and other types add nothing.
        /// </summary>
        private void AddDataNode(ASN.Data item,TreeNode RootNode)
        {
            if (item.Content == null) return;
            switch(item.type)
            {
                case  ASN.DataType.array:    AddArrayNode(item.Content, RootNode);  break;
                case  ASN.DataType.structure:AddStructureNode(item.Content,RootNode);break;
                case  ASN.DataType.boolean:  AddBoolNode(item.Content,RootNode); break;
                case  ASN.DataType.bit_string:AddBitstringNode(item.Content,RootNode);break;
                case  ASN.DataType.integer:  AddIntegerNode(item.Content, RootNode); break;
                case  ASN.DataType.unsigned: AddUnsignedNode(item.Content, RootNode); break;
                case  ASN.DataType.floating: AddFloatingNode(item.Content, RootNode); break;
                case  ASN.DataType.octet_string:AddOctetstringNode(item.Content,RootNode);break;
                case ASN.DataType.visible_string: AddVisisbleStringNode(item.Content, RootNode); break;
                case ASN.DataType.utcTime: AddUtctimeNode(item.Content, RootNode); break;
                default: break;
            }
        }

        private void AddArrayNode(ASN.Data[] DataArray, TreeNode RootNode)
        {
            // Using the current child count as the key gives each container a key unique among its
            // siblings (the third child gets "2"), so the lookup below finds this node and not an
            // earlier one.
            var key = RootNode.Nodes.Count.ToString();
            RootNode.Nodes.Add(key,string.Format("Array: {0} items",DataArray.Count()));
            // Each element recurses through AddDataNode, so nested arrays and structures become
            // nested subtrees.
            foreach (var item in DataArray)
                AddDataNode(item, RootNode.Nodes[key]);
        }

        private void AddStructureNode(List<ASN.Data> DataStruct, TreeNode RootNode)
        {
            var key = RootNode.Nodes.Count.ToString();
            RootNode.Nodes.Add(key, string.Format("Data: {0} items", DataStruct.Count));
            foreach (var item in DataStruct)
                AddDataNode(item, RootNode.Nodes[key]);
        }

        private void AddBoolNode(bool data, TreeNode RootNode)
        {
            RootNode.Nodes.Add("boolean: " + data.ToString());
        }

        private void AddBitstringNode(bool[] bistring, TreeNode RootNode)
        {
            string str=string.Empty;
            foreach (var item in bistring)
                str += (item==false) ? "0" : "1";
            RootNode.Nodes.Add("bitstring: "+str);
        }

        private void AddIntegerNode(dynamic integer, TreeNode RootNode)
        {
            RootNode.Nodes.Add("integer: " + integer);
        }

        private void AddUnsignedNode(dynamic unsigned, TreeNode RootNode)
        {
            RootNode.Nodes.Add("unsigned: " + unsigned);
        }

        private void AddFloatingNode(float floating, TreeNode RootNode)
        {
            RootNode.Nodes.Add("floating: " + floating);
        }

        private void AddOctetstringNode(byte[] ostring, TreeNode RootNode)
        {
            var key = RootNode.Nodes.Count.ToString();
            RootNode.Nodes.Add(key, string.Format("Octet String: {0} units",ostring.Count()));
            var root = RootNode.Nodes[key];
            for (var i = 0; i < ostring.Count(); ++i)
                root.Nodes.Add(string.Format("[{0}]0x{1,0:X}",i,ostring[i]));
        }

        private void AddVisisbleStringNode(string vstring, TreeNode RootNode)
        {
            RootNode.Nodes.Add("Visisble string: " + vstring);
        }

        private void AddUtctimeNode(ASN.UtcTime utctime, TreeNode RootNode)
        {
            var key = RootNode.Nodes.Count.ToString();
            // Day, month and year are printed without zero padding, in that order.
            RootNode.Nodes.Add(key,string.Format("T: {0}.{1}.{2} {3} UTC",
                utctime.Time.Day, utctime.Time.Month, utctime.Time.Year,
                    utctime.Time.TimeOfDay));
            var root = RootNode.Nodes[key];
            root.Nodes.Add(string.Format("Seconds: 0x{0,0:X}", utctime.Seconds));
            root.Nodes.Add(string.Format("Fractions: 0x{0,0:X}", utctime.Fractions));
            root.Nodes.Add("Accuracy: " + (utctime.Accuracy));
            root.Nodes.Add("ClockFailure: " + (utctime.ClockFailure));
            root.Nodes.Add("ClockNotSync: " + (utctime.ClockNotSync));
            root.Nodes.Add("LeapSecondsKnown: " + (utctime.LeapSecondsKnown));
        }

        private void ExportButton_Click(object sender, EventArgs e)
        {
            ExportButton.Enabled = false;
            // A TreeView that is never added to a form, so the export does not disturb the
            // on-screen tree.
            var newtr = new TreeView();
            foreach(var index in GooseListView.CheckedIndices)
            {
                // Each packet gets its own keyed root ("0", "1", ...), so the "goose" key lookup
                // inside AddGooseToPacketNode stays within that packet's nodes.
                var key = newtr.Nodes.Count.ToString();
                newtr.Nodes.Add(key,"goose");
                AddGooseToPacketNode(GooseCollection[(int)index], newtr.Nodes[key].Nodes);
            }
            _exporttree=newtr;         
            // With the handler from the constructor this closes the form; the button is still
            // re-enabled afterwards for forms that stay open.
            OnExportCompleteEvent(new SimpleEventArgs("export"));
            ExportButton.Enabled = true;
        }

        private void CheckButton_Click(object sender, EventArgs e)
        {
            // If any item is unchecked, every item gets checked; otherwise every item is cleared.
            if(GooseListView.CheckedItems.Count<GooseListView.Items.Count)
            {
                // Walks from index 0 until all items are checked; the last unchecked item makes
                // the counts equal, so i never goes past the list.
                for (var i = 0; GooseListView.CheckedItems.Count!=GooseListView.Items.Count ; ++i)
                    if(!GooseListView.CheckedIndices.Contains(i))
                        GooseListView.SetItemChecked(i, true);
            }
            else
                foreach (var index in GooseListView.CheckedIndices.Cast<int>().ToList())
                    GooseListView.SetItemChecked(index, false);
        }

        private void FilterButton_Click(object sender, EventArgs e)
        {
            if (filterform.ShowDialog()==DialogResult.OK)
                CheckByFilter(filterform);
        }

        /// <summary>
        /// Every packet's check mark is replaced: an item stays checked only if it matches every
        /// field set in the filter.
        /// </summary>
        private void CheckByFilter(FilterForm filtr)
        {
            try
            {
                for (var i = 0; i < GooseCollection.Count; ++i)
                {
                    var check = true;
                    var src = GooseCollection[i].Source.ToString();
                    // Addresses are compared as strings, so the filter matches on the same text
                    // the list shows.
                    if (filtr.FilterValue.Source != null && src != filtr.FilterValue.Source.ToString())
                        check = false;
                    var dst = GooseCollection[i].Destination.ToString();
                    if (filtr.FilterValue.Destination != null && dst != filtr.FilterValue.Destination.ToString())
                        check = false;
                    var appid = ((ASN.PacketGoose)GooseCollection[i].Content).APPID;
                    if (filtr.FilterValue.APPID != null && appid != filtr.FilterValue.APPID)
                        check = false;
                    var gocbref = ((ASN.PacketGoose)GooseCollection[i].Content).GoosePdu.GocbRef;
                    // For string fields an empty value means "any"; null here would throw and be
                    // reported by the catch below.
                    if (filtr.FilterValue.GoCBRef.Length > 0 && gocbref != filtr.FilterValue.GoCBRef)
                        check = false;
                    var datset = ((ASN.PacketGoose)GooseCollection[i].Content).GoosePdu.datSet;
                    if (filtr.FilterValue.datSet.Length>0 && datset != filtr.FilterValue.datSet)
                        check = false;
                    var goid = ((ASN.PacketGoose)GooseCollection[i].Content).GoosePdu.GoID;
                    if (filtr.FilterValue.GoID.Length > 0 && goid != filtr.FilterValue.GoID)
                        check = false;
                    var test = ((ASN.PacketGoose)GooseCollection[i].Content).GoosePdu.test;
                    if (filtr.FilterValue.Test != null && test != filtr.FilterValue.Test)
                        check = false;
                    // Indexes the list by the collection index; while the list is still filling it
                    // has fewer items, and the error ends in the message box.
                    GooseListView.SetItemChecked(i, check);
                }
            }
            catch (Exception err)
            {
                MessageBox.Show("CheckByFilter:"+err.Message);
            }
        }
    }
}

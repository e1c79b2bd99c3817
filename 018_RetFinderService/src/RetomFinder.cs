/*
 * Runs as a Windows service that repeatedly broadcasts a device search through the static
 * RetomFind API and matches each reply against the devices that connected pool servers asked
 * about: the check-access list, the search list and the ping list. A one-shot 2 s timer starts
 * each run, resets per-run state, calls StartFind and waits for it to finish. RetomFindEvent then
 * fires once per reply and updates the device's communication record and its status struct in
 * _retom_results. RetomFindCompliteEvent fires at the end of a run: it reports devices that were
 * not found, or pings them on thread-pool threads before reporting. The handlers and the pool
 * callbacks share _retom_results and lock on the dictionary itself whenever they touch it, and the
 * previous run's reply addresses are kept to flag IP conflicts.
 */
using QuaneDor;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using QuaneDor.Info.Find;
using QuaneDor.Info.ViewModel;
using RetFinderService.Threading.Pool.Server;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.ServiceProcess;
using System.Threading;
using System.Timers;

namespace RetFinderService
{
    /// <summary>
    /// Service host whose constructor only sets ServiceName; all of the work starts in OnStart and
    /// is driven by the timer and the RetomFind events.
    /// </summary>
    public class RetomFinder : ServiceBase
    {
        /// <summary>
        /// Identifies a device by type and serial number; default struct equality compares both
        /// fields, so two replies from the same device map to the same dictionary key.
        /// </summary>
        internal struct RETOM_GUID
        {
            public RetomTypeEnum RetomType;
            public int RetomSN;
        }
        /// <summary>
        /// Per-device state kept across runs. Because it is a struct, reading it from
        /// _retom_results yields a copy, so every change must be stored back with the indexer or it
        /// is lost.
        /// </summary>
        internal struct RetomStatusStruct
        {
            /// <summary>
            /// Set once a result has been passed to the server; together with the server's own
            /// IsSendResult it suppresses resends when nothing changed.
            /// </summary>
            public bool IsSendResult { get; set; }
            /// <summary>
            /// True once a reply for the device arrived in the current run; the timer clears it
            /// before each run.
            /// </summary>
            public bool IsReciveQuery { get; set; }
            public bool OldIsReciveQuery { get; set; }
            /// <summary>
            /// Set when the reply handler has finished the device in this run; the complete handler
            /// clears it, which lets the next run's replies be processed again.
            /// </summary>
            public bool IsCompliteTest { get; set; }
            /// <summary>
            /// Raised by any difference between a reply and the stored record; the complete handler
            /// uses it to choose between resending and a quiet ping.
            /// </summary>
            public bool IsStatusChanged { get; set; }
            /// <summary>
            /// The Old* members are the snapshot of the last reported values; a null or default
            /// member makes the next comparison count as a change.
            /// </summary>
            public ConnectTypeEnum OldConnectType { get; set; }
            public IPAddress OldIpAddress { get; set; }
            public IPAddress OldNetMask { get; set; }
            public IPAddress OldIpGateway { get; set; }
            public IPStatus? OldIpStatus { get; set; }
            public RetomStatusEnum? OldRetomStatus { get; set; }
            public bool OldIsBusy { get; set; }
            public bool? OldIsAssociated { get; set; }
            /// <summary>
            /// Association derived from this run's replies, compared with OldIsAssociated to detect
            /// a change; the timer resets it to null each run.
            /// </summary>
            public bool? IsAssocciated { get; set; }
            public bool SetAssocciateFlag { get; set; }
            /// <summary>
            /// Address, mask, gateway and MAC of the local interface that received the last reply;
            /// ICMPPing uses them for its subnet checks and for the ping report.
            /// </summary>
            public IPAddress Client_IPAddress;
            public IPAddress Client_Netmask;
            public IPAddress Client_Gateway;
            public string Client_HW;
        }
        /// <summary>
        /// Keyed by the Retom GUID. An entry is created on a device's first reply, or when a run
        /// completes without any entry for it.
        /// </summary>
        private Dictionary<Guid, RetomStatusStruct> _retom_results = new Dictionary<Guid, RetomStatusStruct>();

        /// <summary>
        /// Address each TcpIp device replied from in the current run; only the first reply per
        /// device is recorded.
        /// </summary>
        private Dictionary<RETOM_GUID, IPAddress> _retom_ip_address_dictionary = new Dictionary<RETOM_GUID, IPAddress>();
        /// <summary>
        /// Copy of the previous run's addresses, made by the timer and read by the reply handler to
        /// detect two devices using one IP.
        /// </summary>
        private Dictionary<RETOM_GUID, IPAddress> _last_retom_ip_address_dictionary = new Dictionary<RETOM_GUID, IPAddress>();
        private const int listenPort = 27300;
        private const int _assocciatePort = 50300;

        /// <summary>
        /// One-shot timer: AutoReset is false, so each tick stops it and restarts it only after the
        /// whole run is over, and runs never overlap.
        /// </summary>
        private System.Timers.Timer _finder_timer;
        private RetomFinderServer _retom_finder;
        /// <summary>
        /// True while the worker thread of a run is waiting for the find to end; the timer skips a
        /// tick while it is set.
        /// </summary>
        private bool _inStart;
        private IContainer components;
        private struct UdpState
        {
            public System.Net.Sockets.UdpClient u;
            public IPEndPoint ipEndPoint;
            public IPEndPoint ipLocalEndPoint;
            public AutoResetEvent reciveComplite;
        }

        public RetomFinder()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Disposes any earlier server and unhooks it first, so a stale instance cannot raise
        /// DisconnectEvent into this service.
        /// </summary>
        protected override void OnStart(string[] args)
        {
            if (_retom_finder != null)
            {
                _retom_finder.DisconnectEvent -= _retom_finder_DisconnectEvent;
                _retom_finder.Dispose();
            }
            _retom_finder = new RetomFinderServer();
            _retom_finder.DisconnectEvent += _retom_finder_DisconnectEvent;
            // RetomFind is static, so these handlers stay attached until OnStop removes them.
            RetomFind.RetomFindEvent += RetomFind_RetomFindEvent;
            RetomFind.RetomFindCompliteEvent += RetomFind_RetomFindCompliteEvent;
            _finder_timer = new System.Timers.Timer();
            _finder_timer.Enabled = true;
            // The first run starts 2000 ms after the service starts; the same interval separates
            // the end of one run from the start of the next.
            _finder_timer.Interval = 2000;
            _finder_timer.Elapsed += _finder_timer_Elapsed;
            _finder_timer.AutoReset = false;
            _finder_timer.Start();
        }

        /// <summary>
        /// On a server disconnect the listener is torn down; the next timer tick waits for
        /// IsConnected and calls StartListener again before searching.
        /// </summary>
        private void _retom_finder_DisconnectEvent(object sender, EventArgs e)
        {
            RetomFind.DestroyZRetEx();
            RetomFind.StopListener();
        }

        /// <summary>
        /// Called at the end of a run. It handles only check-access entries still in Running state,
        /// meaning they were not completed by a reply during this run, and then notifies the search
        /// clients.
        /// </summary>
        private void RetomFind_RetomFindCompliteEvent(object sender, EventArgs e)
        {
            lock (_retom_results)
            {
                // ToArray takes a snapshot, so the loop does not depend on the live list while it
                // changes entry states.
                var retomServerStructs = _retom_finder.CheckAccsessList.Where(x => x.Server.CheckAccessRetomState == RetomFindPoolServer.CheckAccessRetomStateEnum.Running).ToArray();
                foreach (var item in retomServerStructs)
                {
                    // No entry at all means no reply has ever been recorded: the device is
                    // reported as failed (TcpIp ones also as unreachable) and an empty entry is
                    // added, so later runs take the branches below.
                    if (!_retom_results.Keys.Contains(item.Retom.GUID))
                    {
                        item.Retom.Communication.NET_RetomFindStatus = RetomStatusEnum.Failure;
                        if (item.Retom.Communication.ConnectionType == ConnectTypeEnum.TcpIp)
                        {
                            item.Retom.Communication.NET_IPStatus = IPStatus.DestinationHostUnreachable;
                        }
                        _retom_results.Add(item.Retom.GUID, new RetomStatusStruct());
                        item.Server.CheckAccessRetomResult(item.Retom);
                    }
                    else
                    {
                        var status = _retom_results[item.Retom.GUID];

                        // A change of association in this run alone is enough to mark the status
                        // changed and to copy the new value into the communication record.
                        if (status.OldIsAssociated != status.IsAssocciated)
                        {
                            status.IsStatusChanged = true;
                            item.Retom.Communication.IsAssociated = status.IsAssocciated;
                        }
                        if (status.IsStatusChanged)
                        {
                            var c = item.Retom.Communication;
                            // Compares every reported field with the last snapshot. A null Old
                            // address or status counts as a change, so the first pass after an
                            // entry is created always takes the resend branch.
                            if (!(status.OldConnectType == c.ConnectionType &&
                                status.OldIpAddress != null && status.OldIpAddress.Equals(c.NET_IPAddress) &&
                                status.OldNetMask != null && status.OldNetMask.Equals(c.NET_Netmask) &&
                                status.OldIpGateway != null && status.OldIpGateway.Equals(c.NET_IPGateway) &&
                                status.OldIsBusy == c.IsBusy &&
                                status.OldIsAssociated == c.IsAssociated &&
                                status.OldIsReciveQuery == status.IsReciveQuery &&
                                status.OldRetomStatus != null && status.OldRetomStatus == item.Retom.Communication.NET_RetomFindStatus))
                            {
                                status.OldConnectType = c.ConnectionType;
                                status.OldIpAddress = c.NET_IPAddress;
                                status.OldNetMask = c.NET_Netmask;
                                status.OldIpGateway = c.NET_IPGateway;
                                status.OldIsBusy = c.IsBusy;
                                status.OldIsAssociated = c.IsAssociated;
                                status.OldIsReciveQuery = status.IsReciveQuery;
                                status.OldRetomStatus = item.Retom.Communication.NET_RetomFindStatus;
                                // Sends unless both this status and the server are already marked
                                // as sent; the snapshot above is refreshed either way.
                                if (!(status.IsSendResult && item.Server.IsSendResult))
                                {
                                    SendCheckAccessRetomResult(item.Server, item.Retom, status);

                                    status.IsSendResult = true;
                                    item.Server.IsSendResult = true;
                                }
                            }
                            else
                            {
                                // The snapshot matched, so the device is pinged in the background
                                // with Querying expected if a reply arrived in this run, otherwise
                                // Failure, and it is reported only if the outcome differs.
                                ThreadPool.QueueUserWorkItem(state =>
                                {
                                    // Replaces the StopSearch set at the start of the run, so the
                                    // device does not show StopSearch while the ping is in
                                    // progress.
                                    if (item.Retom.Communication.NET_RetomFindStatus == RetomStatusEnum.StopSearch)
                                    {
                                        item.Retom.Communication.NET_RetomFindStatus = RetomStatusEnum.Failure;
                                    }
                                    item.Retom.Communication.NET_RetomFindStatus = ICMPPing(item.Retom, item.Server, status.Client_IPAddress, status.Client_Netmask, status.Client_Gateway, status.Client_HW, status.IsReciveQuery ? RetomStatusEnum.Querying : RetomStatusEnum.Failure);
                                    // Reports when the ping changed the IP or find status, when
                                    // either side has not been sent a result yet, or when the
                                    // association differs from the record or from the last
                                    // snapshot.
                                    if (!(status.OldIpStatus == item.Retom.Communication.NET_IPStatus &&
                                        status.OldRetomStatus == item.Retom.Communication.NET_RetomFindStatus &&
                                        status.IsSendResult && item.Server.IsSendResult &&
                                        status.IsAssocciated == item.Retom.Communication.IsAssociated &&
                                        status.IsAssocciated == status.OldIsAssociated))
                                    {
                                        item.Server.CheckAccessRetomResult(item.Retom);

                                        status.OldIpStatus = item.Retom.Communication.NET_IPStatus;
                                        status.OldRetomStatus = item.Retom.Communication.NET_RetomFindStatus;
                                        status.IsSendResult = true;
                                        status.OldIsAssociated = status.IsAssocciated;
                                        item.Server.IsSendResult = true;
                                        status.IsCompliteTest = false;
                                        // The lambda holds its own copy of status, so its updates
                                        // must be stored back under the same lock that guards the
                                        // dictionary.
                                        lock (_retom_results)
                                        {
                                            _retom_results[item.Retom.GUID] = status;
                                        }
                                    }
                                });
                            }
                            // Clears the per-run flags and stores the struct at once; a queued
                            // ping may later overwrite this entry with its own copy.
                            status.IsStatusChanged = false;
                            status.IsCompliteTest = false;
                            _retom_results[item.Retom.GUID] = status;
                        }
                        else
                        {
                            // No change was seen: the device is pinged with its current find
                            // status as the expectation and reported only when the IP status or
                            // find status moved, or when a send is still pending.
                            ThreadPool.QueueUserWorkItem(state =>
                            {
                                if (item.Retom.Communication.NET_RetomFindStatus == RetomStatusEnum.StopSearch)
                                {
                                    item.Retom.Communication.NET_RetomFindStatus = RetomStatusEnum.Failure;
                                }
                                item.Retom.Communication.NET_RetomFindStatus = ICMPPing(item.Retom, item.Server, status.Client_IPAddress, status.Client_Netmask, status.Client_Gateway, status.Client_HW,
                                    item.Retom.Communication.NET_RetomFindStatus);
                                if (!(status.OldIpStatus == item.Retom.Communication.NET_IPStatus &&
                                    status.OldRetomStatus == item.Retom.Communication.NET_RetomFindStatus &&
                                    status.IsSendResult && item.Server.IsSendResult))
                                {
                                    item.Server.CheckAccessRetomResult(item.Retom);
                                    status.OldIpStatus = item.Retom.Communication.NET_IPStatus;
                                    status.OldRetomStatus = item.Retom.Communication.NET_RetomFindStatus;
                                    status.IsSendResult = true;
                                    item.Server.IsSendResult = true;
                                    lock (_retom_results)
                                    {
                                        _retom_results[item.Retom.GUID] = status;
                                    }
                                }
                            });
                        }                    
                    }
                    // Marks the entry done for this run, so any reply that arrives late returns
                    // early in the reply handler; the next tick sets it back to Running.
                    item.Server.CheckAccessRetomState = RetomFindPoolServer.CheckAccessRetomStateEnum.Complited;
                }
            }
            // Only search entries that the timer set to false for this run have a non-null
            // IsCompliteTesting, and each of their servers is told that the search has ended.
            lock (_retom_finder.SearchList)
            {
                foreach (var item in _retom_finder.SearchList.Where(x => x.IsCompliteTesting != null).ToList())
                {
                    item.Server.SearchCompliteCommand();
                }
            }
        }

        /// <summary>
        /// Association is true when the device's associated MAC equals the client interface MAC,
        /// ignoring case. It is null for an empty or all-zero MAC and false for any other MAC.
        /// </summary>
        private static bool? GetAssocciated(RetomFindEventArg e)
        {
            if (String.IsNullOrEmpty(e.AssociatedHW))
            {
                return null;
            }
            if (e.AssociatedHW.ToLower().Equals(e.ClientInterfaceHW.ToLower()))
            {
                return true;
            }
            return e.AssociatedHW.Equals("00:00:00:00:00:00") ? null : false;
        }

        /// <summary>
        /// Called for each reply. It updates the matching check-access devices, decides whether
        /// each one counts as found, and then passes the reply to every search client.
        /// </summary>
        private void RetomFind_RetomFindEvent(object sender, RetomFindEventArg e)
        {
            // Counts how many devices replied from this IP in the previous run; for example, two
            // devices both seen at the same address last run give a count of 2 and mark the reply
            // as a conflict.
            bool isSameSubNet = _last_retom_ip_address_dictionary.Values.Where(x => x != null && x.Equals(e.RetomIP)).Count() > 1;
            lock (_retom_ip_address_dictionary)
            {
                var keys = _retom_ip_address_dictionary.Keys;
                // Records the address for conflict detection; USB replies and repeated replies
                // from a device already recorded in this run are ignored.
                if (e.ConnectType == ConnectTypeEnum.TcpIp && !keys.Any(x => x.RetomSN == e.RetomSN && x.RetomType == e.RetomType))
                {
                    _retom_ip_address_dictionary.Add(new RETOM_GUID() { RetomSN = e.RetomSN, RetomType = e.RetomType }, e.RetomIP);
                }
            }
            if (_retom_finder.CheckAccsessList != null && _retom_finder.CheckAccsessList.Count() > 0)
            {
                // Matches on type, serial number and connection type, so a device's USB and TcpIp
                // entries are handled separately.
                foreach (var item in _retom_finder.CheckAccsessList.Where(x => x.Retom.Type == e.RetomType &&
                        x.Retom.RetomSN == e.RetomSN && x.Retom.Communication.ConnectionType == e.ConnectType))
                {
                    lock (_retom_results)
                    {
                        // The first reply for a device creates an entry with IsStatusChanged set,
                        // so its first result is always sent.
                        if (_retom_results.Where(x => x.Key.Equals(item.Retom.GUID)).Count() == 0)
                        {
                            var emptyStatus = new RetomStatusStruct() { IsStatusChanged = true };
                            _retom_results.Add(item.Retom.GUID, emptyStatus);
                        }
                        var status = _retom_results[item.Retom.GUID];
                        // OldIsReciveQuery is copied from IsReciveQuery only when a snapshot is
                        // taken in the complete handler, so until then every reply marks the
                        // status changed.
                        if (!status.OldIsReciveQuery)
                        {
                            status.IsStatusChanged = true;
                            status.IsReciveQuery = true;
                        }
                        bool? isAssocciated = GetAssocciated(e);
                        // A reply that carries an associated MAC sets the run's association
                        // outright; any other reply can only raise it to true and never clears it.
                        if (!String.IsNullOrEmpty(e.AssociatedHW) && !status.SetAssocciateFlag)
                        {
                            status.IsAssocciated = isAssocciated;
                            if (isAssocciated == true && item.Retom.Communication.IsAssociated != isAssocciated)
                            {
                                item.Retom.Communication.IsAssociated = isAssocciated;
                                status.IsStatusChanged = true;
                            }
                        }
                        else
                        {
                            if (isAssocciated == true)
                            {
                                status.IsAssocciated = isAssocciated;
                                if (isAssocciated == true && item.Retom.Communication.IsAssociated != isAssocciated)
                                {
                                    item.Retom.Communication.IsAssociated = isAssocciated;
                                    status.IsStatusChanged = true;
                                }
                            }
                        }
                        if (item.Retom.Communication.ConnectionType != e.ConnectType)
                        {
                            status.IsStatusChanged = true;
                            item.Retom.Communication.ConnectionType = e.ConnectType;
                        }
                        if (e.ConnectType == ConnectTypeEnum.TcpIp)
                        {
                            // For TcpIp each differing address, mask or gateway is copied into the
                            // record and marks the status changed; the MAC fields are overwritten
                            // without being compared.
                            if (!item.Retom.Communication.NET_IPAddress.Equals(e.RetomIP))
                            {
                                status.IsStatusChanged = true;
                                item.Retom.Communication.NET_IPAddress = e.RetomIP;
                            }
                            if (!item.Retom.Communication.NET_Netmask.Equals(e.RetomNetMask))
                            {
                                status.IsStatusChanged = true;
                                item.Retom.Communication.NET_Netmask = e.RetomNetMask;
                            }
                            if (!item.Retom.Communication.NET_IPGateway.Equals(e.RetomGateWay))
                            {
                                status.IsStatusChanged = true;
                                item.Retom.Communication.NET_IPGateway = e.RetomGateWay;
                            }
                            item.Retom.Communication.NET_Associated_MAC = e.AssociatedHW;
                            item.Retom.Communication.NET_RETOM_MAC = e.RetomHW;
                            // Any status text other than "free", compared without regard to case,
                            // means busy; for example "FREE" gives not busy and "busy" gives busy.
                            var isBusy = !e.Status.ToLower().Equals("free");
                            if (item.Retom.Communication.IsBusy != isBusy)
                            {
                                status.IsStatusChanged = true;
                                item.Retom.Communication.IsBusy = isBusy;
                            }
                        }
                        // Querying normally, IPConflict when the address was shared last run; a
                        // change is flagged only if the new value also differs from the last
                        // reported status.
                        var retomStatus = !isSameSubNet ? RetomStatusEnum.Querying : RetomStatusEnum.IPConflict;
                        if (item.Retom.Communication.NET_RetomFindStatus != retomStatus)
                        {
                            if (status.OldRetomStatus != retomStatus)
                            {
                                status.IsStatusChanged = true;
                            }
                            item.Retom.Communication.NET_RetomFindStatus = retomStatus;
                        }
                        // This return leaves the whole handler, so the remaining matching entries
                        // and the search-list broadcast are skipped for this reply once the device
                        // is already completed.
                        if (item.Server.CheckAccessRetomState == RetomFindPoolServer.CheckAccessRetomStateEnum.Complited)
                        {
                            return;
                        }

                        // Stores the receiving interface, which ICMPPing later uses for its subnet
                        // checks.
                        status.Client_IPAddress = e.ClientIP;
                        status.Client_Netmask = e.ClientNetMask;
                        status.Client_Gateway = e.ClientGateWay;
                        status.Client_HW = e.ClientInterfaceHW;
                        // Once a device has been completed in this run, further replies only
                        // refresh the fields above and skip the rest of this block.
                        if (!status.IsCompliteTest)
                        {
                            // TcpIp devices take their association from the MAC comparison; other
                            // connection types are always treated as associated.
                            if (e.ConnectType == ConnectTypeEnum.TcpIp)
                            {
                                if (item.Retom.Communication.IsAssociated != isAssocciated)
                                {
                                    status.IsStatusChanged = true;
                                    item.Retom.Communication.IsAssociated = isAssocciated;
                                }
                            }
                            else
                            {
                                if (item.Retom.Communication.IsAssociated == null || item.Retom.Communication.IsAssociated == false)
                                {
                                    status.IsStatusChanged = true;
                                    item.Retom.Communication.IsAssociated = true;
                                }
                            }
                            // A USB device is always found; a TcpIp device is found only when both
                            // IsInSameSubnet checks pass, the first against the device's mask and
                            // the second against the client's mask.
                            var isFind = e.ConnectType != ConnectTypeEnum.TcpIp ||
                                         (e.ClientIP.IsInSameSubnet(e.RetomIP, e.RetomNetMask) &&
                                          e.RetomIP.IsInSameSubnet(e.ClientIP, e.ClientNetMask));
                            var isClient = e.ConnectType == ConnectTypeEnum.TcpIp &&
                                         (status.Client_IPAddress != null && status.Client_Netmask != null &&
                                          status.Client_IPAddress.IsInSameSubnet(e.RetomIP, e.RetomNetMask) &&
                                          e.RetomIP.IsInSameSubnet(status.Client_IPAddress, status.Client_Netmask));
                            // When isClient holds without isFind and the client address is one of
                            // this host's IPv4 addresses, the handler returns before storing the
                            // status.
                            if (isClient && !isFind)
                            {

                                var ips = Dns.GetHostAddresses(Dns.GetHostName());
                                if (ips.Any(i => i.AddressFamily == AddressFamily.InterNetwork &&
                                                 i.Equals(status.Client_IPAddress)))
                                {
                                    return;
                                }
                            }

                            // A found device is completed at once and reported if anything
                            // changed; devices that are not found stay Running, so the complete
                            // handler pings them.
                            if (isFind)
                            {
                                item.Server.CheckAccessRetomState = RetomFindPoolServer.CheckAccessRetomStateEnum.Complited;
                                if (status.IsStatusChanged)
                                {
                                    SendCheckAccessRetomResult(item.Server, item.Retom, status);
                                    status.IsSendResult = true;
                                    status.IsStatusChanged = false;
                                }
                                status.IsCompliteTest = true;
                            }
                        }
                        // Stores the modified copy; the early returns above leave the dictionary
                        // entry as it was before this reply.
                        _retom_results[item.Retom.GUID] = status;
                    }
                }
            }
            // Each search client receives a temporary Retom built from the reply, and the Retom is
            // disposed when the loop over the clients ends.
            if (_retom_finder.SearchList != null && _retom_finder.SearchList.Count > 0)
            {
                lock (_retom_finder.SearchList)
                {
                    using (Retom retom = new Retom())
                    {
                        retom.Type = e.RetomType;
                        retom.RetomSN = e.RetomSN;
                        retom.Communication.ConnectionType = e.ConnectType;
                        bool? isAssocciated = GetAssocciated(e);
                        retom.Communication.ConnectionType = e.ConnectType;
                        retom.Communication.NET_IPAddress = e.RetomIP;
                        retom.Communication.NET_Netmask = e.RetomNetMask;
                        retom.Communication.NET_IPGateway = e.RetomGateWay;
                        retom.Communication.NET_Associated_MAC = e.AssociatedHW;
                        retom.Communication.NET_RETOM_MAC = e.RetomHW;
                        var isBusy = !e.Status.ToLower().Equals("free");
                        retom.Communication.IsBusy = isBusy;
                        if (e.ConnectType == ConnectTypeEnum.TcpIp)
                        {
                            retom.Communication.IsAssociated = isAssocciated;
                        }
                        else
                        {
                            retom.Communication.IsAssociated = true;
                        }
                        // No ping was made for a search reply, so the round-trip time is 0, the IP
                        // status is Unknown and the find status is Querying.
                        RetomPingReplay findReplay = new RetomPingReplay(retom.GUID, retom.Communication.IsAssociated, 0, IPStatus.Unknown, e.ClientIP, e.ClientNetMask, e.ClientGateWay, e.ClientInterfaceHW, RetomStatusEnum.Querying);
                        foreach (var item in _retom_finder.SearchList)
                        {
                            item.Server.SearchRetomResult(retom, findReplay);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Each tick stops the timer and runs one search, and every path restarts the timer before
        /// returning.
        /// </summary>
        private void _finder_timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            _finder_timer.Stop();
            // Skips the run when there is no connected server, when the previous run's worker is
            // still active, or when no client has anything to check or search.
            if (_retom_finder == null || !_retom_finder.IsConnected || _inStart ||
                (_retom_finder.CheckAccsessList.Count == 0 && _retom_finder.SearchList.Count == 0))
            {
                _finder_timer.Start();
                return;
            }
            // If the listener cannot be started, the run is skipped and retried on the next tick.
            if (!RetomFind.StartListener())
            {
                _finder_timer.Start();
                return;
            }
            bool isLocalQuery = false;
            // Rotates the address maps, so replies in this run are checked against the addresses
            // seen in the previous run.
            _last_retom_ip_address_dictionary = new Dictionary<RETOM_GUID, IPAddress>(_retom_ip_address_dictionary);
            _retom_ip_address_dictionary.Clear();
            if ((_retom_finder.CheckAccsessList != null && _retom_finder.CheckAccsessList.Count() > 0) ||
                (_retom_finder.SearchList != null && _retom_finder.SearchList.Count > 0))
            {
                // Every check-access entry restarts as Running with StopSearch, and its per-run
                // reply flags are cleared, so devices that do not reply this time end up in the
                // complete handler.
                foreach (var item in _retom_finder.CheckAccsessList)
                {
                    item.Server.CheckAccessRetomState = RetomFindPoolServer.CheckAccessRetomStateEnum.Running;
                    item.Retom.Communication.NET_RetomFindStatus = RetomStatusEnum.StopSearch;
                    lock (_retom_results)
                    {
                        if (_retom_results.Keys.Contains(item.Retom.GUID))
                        {
                            var s = _retom_results[item.Retom.GUID];
                            s.IsReciveQuery = false;
                            s.IsAssocciated = null;
                            s.SetAssocciateFlag = false;
                            _retom_results[item.Retom.GUID] = s;
                        }
                    }
                }
                // A USB device in the check-access list makes the search use the client interface
                // instead of all connections except local.
                isLocalQuery |= _retom_finder.CheckAccsessList.Any(x => x.Retom.Communication.ConnectionType == ConnectTypeEnum.Usb);

            }
            if (_retom_finder.SearchList != null && _retom_finder.SearchList.Count() > 0)
            {
                foreach (var item in _retom_finder.SearchList)
                {
                    // Setting false instead of null marks the search clients as part of this run,
                    // so the complete handler notifies them.
                    item.IsCompliteTesting = false;
                }
                isLocalQuery = true;
            }
            // Handshake between the two threads: the worker sets _inStart and signals, then waits
            // for the signal that StartFind has returned. If StartFind has not returned within
            // 5000 ms, it calls StopFind(true) before clearing _inStart and signaling again.
            AutoResetEvent waiteStartQuery = new AutoResetEvent(false);
            AutoResetEvent waiteCompliteFind = new AutoResetEvent(false);
            ThreadPool.QueueUserWorkItem(state =>
            {
                _inStart = true;
                waiteStartQuery.Set();
                if (!waiteCompliteFind.WaitOne(5000))//Ждем завершения установленного таймаута на поиск
                {
                    RetomFind.StopFind(true);
                }
                _inStart = false;
                waiteStartQuery.Set();
            });
            // Any exception from StartFind is swallowed, so the timer is still restarted below.
            try
            {
                waiteStartQuery.WaitOne(1000); //ждем старта метода запроса StartFind           
                if (isLocalQuery)
                {
                    RetomFind.StartFind(RetomFind.FindInterfacesEnum.ClientInterface, 1, 2);
                }
                else
                {
                    RetomFind.StartFind(RetomFind.FindInterfacesEnum.AllConnectsExceptLocal, 1, 2);
                }
                waiteCompliteFind.Set();
                waiteStartQuery.WaitOne(1000); //ждем стоп метода запроса StartFind
            }
            catch (Exception)
            {
            }


            _finder_timer.Start();
        }
        /// <summary>
        /// Pings the device's recorded IP address with a 500 ms timeout. When the ping fails and
        /// the expected status is not Failure, it narrows the status using the two IsInSameSubnet
        /// checks: both fail or only the client-mask check fails gives AssociatedError, and only
        /// the device-mask check fails gives AssociatedOut. The reply is forwarded to ping clients
        /// and the resulting status is returned.
        /// </summary>
        private RetomStatusEnum ICMPPing(Retom retom, RetomFindPoolServer server, IPAddress ipaddress,IPAddress netmask,IPAddress ipgateway, String HW, RetomStatusEnum retomStatus)
        {
            Ping myPing = new Ping();
            PingReply reply = null;
            try
            {
                reply = myPing.Send(retom.Communication.NET_IPAddress, 500);
                if (reply.Status != IPStatus.Success && retomStatus != RetomStatusEnum.Failure)
                {
                    if (!ipaddress.IsInSameSubnet(retom.Communication.NET_IPAddress,retom.Communication.NET_Netmask) && 
                        !retom.Communication.NET_IPAddress.IsInSameSubnet(ipaddress, netmask))
                    {
                        retomStatus = RetomStatusEnum.AssociatedError;
                    }
                    else if (!ipaddress.IsInSameSubnet(retom.Communication.NET_IPAddress, retom.Communication.NET_Netmask))
                    {
                        retomStatus = RetomStatusEnum.AssociatedOut;
                    }
                    else if (!retom.Communication.NET_IPAddress.IsInSameSubnet(ipaddress, netmask))
                    {
                        retomStatus = RetomStatusEnum.AssociatedError;
                    }
                }
                // Forwarded only to ping-list entries for the same device on the same server that
                // requested the check.
                RetomPingReplay replay = new RetomPingReplay(retom.GUID, retom.Communication.IsAssociated, reply.RoundtripTime, reply.Status,
                                                            ipaddress, netmask, ipgateway, HW, retomStatus);
                foreach (var item in _retom_finder.PingList.Where(x => x.Retom.GUID.Equals(retom.GUID) && x.Server == server))
                {
                    item.Server.PingRetomResult(replay);
                }
            }
            catch
            {
                // On an exception, for example from Ping.Send, the expected status is returned
                // unchanged and NET_IPStatus is not updated.
                return retomStatus;
            }
            retom.Communication.NET_IPStatus = reply.Status;
            return retomStatus;
        }

        /// <summary>
        /// Sends the result on a pool thread. Non-TcpIp devices are reported as Querying without a
        /// ping, while TcpIp devices are pinged first, with Failure expected if no reply arrived in
        /// this run.
        /// </summary>
        private void SendCheckAccessRetomResult(RetomFindPoolServer server, Retom retom, RetomStatusStruct status)
        {
            ThreadPool.QueueUserWorkItem((state) =>
                {
                    retom.Communication.NET_RetomFindStatus = (retom.Communication.ConnectionType != ConnectTypeEnum.TcpIp) ? RetomStatusEnum.Querying : ICMPPing(retom, server, status.Client_IPAddress, status.Client_Netmask, status.Client_Gateway, status.Client_HW, status.IsReciveQuery ? retom.Communication.NET_RetomFindStatus : RetomStatusEnum.Failure);                    
                    server.CheckAccessRetomResult(retom);
                });
        }

        /// <summary>
        /// Disposes the server and detaches the static event handlers before stopping the timer and
        /// the find, so no further replies reach this instance.
        /// </summary>
        protected override void OnStop()
        {
            if (_retom_finder != null)
            {
                _retom_finder.Dispose();
                _retom_finder = null;
            }
            RetomFind.RetomFindEvent -= RetomFind_RetomFindEvent;
            RetomFind.RetomFindCompliteEvent -= RetomFind_RetomFindCompliteEvent;
            _finder_timer.Stop();
            RetomFind.StopFind(true);
            RetomFind.DestroyZRetEx();
        }

        protected override void OnCustomCommand(int command)
        {
            base.OnCustomCommand(command);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.ServiceName = "RetomFinder";
        }
    }
}

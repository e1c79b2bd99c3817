/*
 * Finds test devices over USB and over UDP broadcast, reports each one through RetomFindEvent, and
 * sends settings to a found device. StartFind runs two finder threads. The USB one asks a driver
 * object, guarded by _lockZRetEx, for an XML list of connected units. The network one broadcasts
 * "FIND:" datagrams to port 27300. Replies arrive on listener threads that StartListener binds to
 * each local IPv4 address; each datagram is parsed by regex in ReceiveFindDadagrammCallback and
 * raised as an event. StopFind sets _stopFind to end the search early. SetAssocciation runs a TCP
 * byte exchange, and SetIPAddress broadcasts a SETNET text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using System.Collections.Concurrent;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using System.Net.NetworkInformation;
using RetBase.Log;
using QuaneDor.Info.Base;

namespace QuaneDor.Info.Find
{
    /// <summary>
    /// All state is static, so searches, listeners and the driver object are shared by the whole
    /// process. RetomFindEvent handlers run on the USB finder thread or on the thread that
    /// completes a UDP receive, not on the caller of StartFind.
    /// </summary>
    public static class RetomFind
    {
        /// <summary>
        /// Событие, которое сообщает о наличии реТОМ в доступных местах.
        /// </summary>
        public static event EventHandler<RetomFindEventArg> RetomFindEvent;

        /// <summary>
        /// Serialises creation, use and release of _zRetEx between the USB finder thread and
        /// DestroyZRetEx.
        /// </summary>
        private static Object _lockZRetEx = new Object();

        /// <summary>
        /// Событие, которое сообщает о том что поиск устройтв завершен.
        /// </summary>
        public static event EventHandler RetomFindCompliteEvent;

        /// <summary>
        /// Combinable bits; StartFind acts on the Network and USB bits only.
        /// </summary>
        [Flags]
        public enum FindInterfacesEnum
        {
            Network = 0x01,
            USB = 0x02,
            COM_Port = 0x04,
            ALL = Network | USB | COM_Port,
            // The finder service (018): the client's own interfaces (network and USB), or all
            // connections except the local (USB) ones.
            ClientInterface = Network | USB,
            AllConnectsExceptLocal = Network,
        }

        /// <summary>
        /// Result codes of the native SendARP import; the numbers are Win32 system error codes.
        /// </summary>
        public enum ARPStatusEnum
        {
            NO_ERROR = 0,
            ERROR_BAD_NET_NAME = 67,
            ERROR_BUFFER_OVERFLOW = 111,
            ERROR_GEN_FAILURE = 31, //Не установлено соответствие MAC-IP
            ERROR_INVALID_PARAMETER = 87,
            ERROR_INVALID_USER_BUFFER = 1784,
            ERROR_NOT_FOUND = 1168,
            ERROR_NOT_SUPPORTED = 50
        }

        /// <summary>
        /// Per-listener receive state handed to BeginReceive as AsyncState and unpacked again in
        /// the receive callback.
        /// </summary>
        private struct UdpState
        {
            public UdpClient u;
            public IPEndPoint ipEndPoint;
            public IPEndPoint ipLocalEndPoint;
            /// <summary>
            /// Set by the receive callback after EndReceive, which lets the Listener loop post its
            /// next BeginReceive.
            /// </summary>
            public System.Threading.AutoResetEvent reciveComplite;
        }
        private static List<Thread> _listenThread = null;
        private static List<UdpState> _udp_listener = null;

        /// <summary>
        /// Created lazily by the first USB search and reused by later ones until DestroyZRetEx
        /// releases it; only touched inside _lockZRetEx.
        /// </summary>
        private static ZRetEx.CZRetExDoc _zRetEx = null;

        /// <summary>
        /// Последовательность байт, посылаемая реТОМ-у для установки ассоциации.
        /// </summary>
        private static readonly byte[] _assocciate_start_msg = { 0x03, 0x05, 0x00, 0x00, 0x00, 0x00 };

        /// <summary>
        /// Последовательность байт, посылаемая реТОМ-ом, если он готов к установке ассоциации.
        /// </summary>
        private static readonly byte[] _assocciate_start_complite_msg = { 0x03, 0x05, 0x00, 0x01 };

        /// <summary>
        /// Последовательность байт, посылаемая реТОМ-у для установки ассоциации.
        /// </summary>
        private static readonly byte[] _assocciate_send_MAC_msg = { 0x03, 0x06, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        /// <summary>
        /// Последовательность байт, посылаемая реТОМ-ом, если он успешно установил ассоциацию.
        /// </summary>
        private static readonly byte[] _assocciate_send_MAC_OK_msg = { 0x03, 0x06, 0x00, 0x01 };

        /// <summary>
        /// Последовательность байт, посылаемая реТОМ-ом, если он не смог установил ассоциацию.
        /// </summary>
        private static readonly byte[] _assocciate_send_MAC_error_msg = { 0x03, 0x06, 0x00, 0x00 };

        /// <summary>
        /// Порт, на который реТОМ-ы шлют запросы об поиске ретомов.
        /// </summary>
        private const int listenPort = 27300;

        /// <summary>
        /// Адрес рассылки поиска и SETNET: настройка RetomFindAddress в appSettings конфигурации
        /// программы, без неё - 255.255.255.255.
        /// </summary>
        public static IPAddress FindAddress = IPAddress.Parse(System.Configuration.ConfigurationManager.AppSettings["RetomFindAddress"] ?? "255.255.255.255");

        /// <summary>
        /// Порт, на котором работает служба ассоциации с реТОМ-ом.
        /// </summary>
        private const int _assocciatePort = 50300;

        /// <summary>
        /// Признак того, можно или нет просматривать поступающие запросы от реТОМ-ов.
        /// </summary>
        private static bool _listener = false;

        /// <summary>
        /// Событие, сообщающее о том что поиск окончен.
        /// </summary>
        private static ManualResetEvent _listenerStoped = new ManualResetEvent(false);

        /// <summary>
        /// Событие, сообщающее о том что нужно остановить поиск.
        /// </summary>
        private static ManualResetEvent _stopFind = new ManualResetEvent(false);

        /// <summary>
        /// Finder threads of the running search. A non-null value marks a search in progress; a
        /// newer StartFind aborts these, and each search clears its own entries with
        /// CompareExchange when it ends.
        /// </summary>
        private static Thread _usb_finder_thread = null;
        private static Thread _net_finder_thread = null;

        /// <summary>
        /// One thread per local IPv4 address, each running Listener. The list is also the lock
        /// object, and a non-zero count is what IsListener reports.
        /// </summary>
        private static List<Thread> _listenerThreads = new List<Thread>();

        /// <summary>
        /// The running listener was started by a search, not by the caller of StartFind.
        /// </summary>
        private static bool _findListener = false;

        /// <summary>
        /// Начать поиск реТОМ-ов в сети.
        /// </summary>
        public static void StartFind(FindInterfacesEnum interfaces = FindInterfacesEnum.Network, int count = 5, int packets = 1)
        {
            // A previous search may still be running on another caller's thread. Its finders are
            // aborted here so two searches never broadcast or query USB together.
            // The fields are cleared before the aborts, so the aborted search sees it was taken over.
            if (_usb_finder_thread != null || _net_finder_thread != null)
            {
                // Local copies keep the thread references once the fields are nulled, so they can
                // still be aborted.
                Thread usbTakenOver = _usb_finder_thread, netTakenOver = _net_finder_thread;
                _usb_finder_thread = null;
                _net_finder_thread = null;
                if (usbTakenOver != null)
                    usbTakenOver.Abort();
                if (netTakenOver != null)
                    netTakenOver.Abort();
            }
            // listener is true when a listener started by someone other than a search was already
            // running, so this search must leave it running. superseded is set when a newer
            // StartFind has replaced this search's finder thread.
            bool listener = false, superseded = false;
            Thread netFinder = null;
            // A StopFind issued before this call leaves the manual-reset event set; without the
            // reset, the wait below would end this search at once.
            _stopFind.Reset();
            // Only IPv4 host addresses are used; both the broadcasts and the listeners work per
            // address.
            IEnumerable<IPAddress> localIPAdresses = Dns.GetHostAddresses(Dns.GetHostName()).Where(i => i.AddressFamily == AddressFamily.InterNetwork);
            // With no IPv4 address the method returns before any search, even a USB-only one, and
            // RetomFindCompliteEvent is not raised.
            if (localIPAdresses == null || localIPAdresses.Count() == 0)
                return;
            // One completion event per interface, plus searchComplite, which a pool item sets once
            // both are set.
            AutoResetEvent usbSearchComplite = new AutoResetEvent(false);
            AutoResetEvent netSearchComplite = new AutoResetEvent(false);
            AutoResetEvent searchComplite = new AutoResetEvent(false);

            #region Поиск реТОМ-ов на порту USB
            // Assigned to the field even when USB is not selected, so the field marks this search
            // as running until it ends.
            Thread usbFinder = _usb_finder_thread = new Thread(
                new ThreadStart(() =>
                {
                    String entryes;
                    // The driver is created once under the lock, and each query runs under it too,
                    // so DestroyZRetEx cannot release the driver in the middle of a query.
                    lock (_lockZRetEx)
                    {
                        if (_zRetEx == null)
                        {
                            _zRetEx = new ZRetEx.CZRetExDoc();
                            _zRetEx.CreateRetomDriver();
                        }
                        // Returns the connected units as XML text.
                        _zRetEx.GetRetomConnected(out entryes);
                    }
                    // Null or empty text means no units are connected; the USB part is marked
                    // complete.
                    if (String.IsNullOrEmpty(entryes))
                    {
                        usbSearchComplite.Set();
                        return;
                    }
                    XElement topElements = null;
                    try
                    {
                        // Text that fails to parse is logged and treated as no units.
                        topElements = XElement.Parse(entryes);
                    }
                    catch (Exception ex)
                    {
                        Logging.LogWriteException(ex);
                        usbSearchComplite.Set();
                        return;
                    }
                    // Units are read from the first child node of the root, not from the root
                    // itself.
                    XElement retomElements = ((XElement)topElements.FirstNode);
                    if (retomElements == null)
                    {
                        usbSearchComplite.Set();
                        return;
                    }
                    foreach (XElement element in retomElements.Elements("Retom"))
                    {
                        int number = -1;
                        RetomTypeEnum retomType = RetomTypeEnum.Auto;
                        XAttribute atrib = element.Attribute(XName.Get("Number"));
                        // An entry is reported only with a non-negative integer Number and a
                        // RetomType that parses into RetomTypeEnum. For example, Number="-1", or a
                        // type name not in the enum, skips the entry with no log.
                        if (atrib != null && int.TryParse(atrib.Value, out number) && number >= 0)
                        {
                            atrib = element.Attribute(XName.Get("RetomType"));
                            if (atrib != null && Enum.TryParse(atrib.Value, out retomType))
                            {
                                String firmwareVersion = String.Empty;
                                atrib = element.Attribute(XName.Get("FWver"));
                                if (atrib != null)
                                    firmwareVersion = atrib.Value;

                                // A Status attribute that is present but empty, or equal to "busy"
                                // in any letter case, skips the unit. An entry with no Status
                                // attribute is still reported, with an empty status.
                                String status = String.Empty;
                                atrib = element.Attribute(XName.Get("Status"));
                                
                                if (atrib != null)
                                {
                                    status = atrib.Value;
                                    if (String.IsNullOrEmpty(status) || status.ToLower().Equals("busy"))
                                        continue;
                                }
                                String usb = String.Empty;
                                atrib = element.Attribute(XName.Get("USB"));
                                if (atrib != null)
                                    usb = atrib.Value;
                                // Raised synchronously on this finder thread, once per accepted
                                // entry.
                                if (RetomFindEvent != null)
                                    RetomFindEvent(
                                        null,
                                        new RetomFindEventArg(
                                        ConnectTypeEnum.USB,
                                        retomType,
                                        number,
                                        firmwareVersion,
                                        status,
                                        usb));
                            }
                        }
                    }
                    // Normal end of the USB scan.
                    usbSearchComplite.Set();
                }
               ));

            // The bit test works with > 0 because every flag value is positive. When USB is not
            // selected, its completion event is set at once so the WaitAll below does not block on
            // it.
            if ((interfaces & FindInterfacesEnum.USB) > 0)
            {
                usbFinder.Start();
                // Joins the finder and sets the event again, so the USB part counts as complete
                // even if the thread ended by abort or exception before its own Set.
                ThreadPool.QueueUserWorkItem((param) =>
                    {
                        if (usbFinder != null)
                            usbFinder.Join();
                        if (usbSearchComplite != null)
                            usbSearchComplite.Set();
                    });
            }
            else
                usbSearchComplite.Set();
            #endregion

            #region Поиск реТОМ-ов в сетях
            if ((interfaces & FindInterfacesEnum.Network) > 0)
            {
                // A listener that an earlier search started (_findListener) does not count as
                // caller-owned. Such a listener may then be stopped when this search ends.
                listener = IsListener && !_findListener;
                // Starts listeners only if none are running; _findListener records that this
                // search started them.
                if (!IsListener)
                    _findListener = StartListener();
                netFinder = _net_finder_thread = new Thread(new ThreadStart(() =>
                    {
                        // Broadcast (FindAddress) to the port units listen on. Replies come back to
                        // listenPort on each local address, where the listener threads receive
                        // them.
                        IPEndPoint remoteEndPoint = new IPEndPoint(FindAddress, listenPort);
                        // Each round sends `packets` datagrams from every local address. Between
                        // rounds the thread waits up to one second for StopFind, and it also waits
                        // after the last round. With count = 5, packets = 1 and two local
                        // addresses, that is 10 datagrams over about five seconds. With count = 1
                        // there is no wait, and replies are only collected during the one-second
                        // wait after completion.
                        for (int j = 0; j < count; j++)
                        {
                            foreach (var localIP in localIPAdresses)
                            {
                                // A fresh socket per address and round. Binding it to that local
                                // address sends the broadcast out through that interface, and the
                                // payload names the address so replies can be aimed at it.
                                using (Socket _sender = new Socket(localIP.AddressFamily, SocketType.Dgram, ProtocolType.Udp))
                                {
                                    _sender.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);
                                    _sender.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                                    // DontRoute keeps the datagram on the directly attached
                                    // network instead of passing it through the routing table.
                                    _sender.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontRoute, true);
                                    // Port 0 lets the system pick an ephemeral source port;
                                    // replies are expected on listenPort, not on this port.
                                    _sender.Bind(new IPEndPoint(localIP, 0));

                                    for (int i = 0; i < packets; i++)
                                    {
                                        _sender.SendTo(
                                            Encoding.ASCII.GetBytes(String.Format("FIND: {0}", localIP.ToString())),
                                            remoteEndPoint);
                                    }
                                    _sender.Close();
                                }
                            }
                            // The count > 1 guard skips the one-second wait for a single-round
                            // search. A StopFind during the wait ends the broadcasts early.
                            if (count > 1 && _stopFind.WaitOne(1000))
                            {
                                netSearchComplite.Set();
                                return;
                            }
                        }
                    }));
                netFinder.Start();
                // Same join-then-set pattern as the USB part, which covers an aborted or failed
                // network thread.
                ThreadPool.QueueUserWorkItem((param) =>
                    {
                        if (netFinder != null)
                            netFinder.Join();
                        if (netSearchComplite != null)
                            netSearchComplite.Set();
                    });
            }
            else
                netSearchComplite.Set();
            #endregion

            // If neither USB nor Network is selected, nothing waits and no completion event is
            // raised.
            if ((interfaces & FindInterfacesEnum.USB) > 0 || (interfaces & FindInterfacesEnum.Network) > 0)
            {
                // Combines the two per-interface events into one, so the caller can wait on
                // completion and StopFind together.
                ThreadPool.QueueUserWorkItem((param) =>
                    {
                        WaitHandle.WaitAll(new WaitHandle[] { usbSearchComplite, netSearchComplite });
                        searchComplite.Set();
                    });

                // WaitAny returns the index of the signalled handle: 0 when both parts finished, 1
                // on StopFind. If both are set, it returns the lower index, 0.
                int timeToEnd = WaitHandle.WaitAny(new WaitHandle[] { searchComplite, _stopFind });
                // Stop path: running finders are aborted and RetomFindCompliteEvent is not raised.
                if (timeToEnd == 1)
                {
                    if ((interfaces & FindInterfacesEnum.USB) > 0)
                    {
                        // Both finder locals are non-null here because they were assigned above
                        // for every selected interface.
                        usbFinder.Abort();
                        usbSearchComplite.Set();
                    }
                    if ((interfaces & FindInterfacesEnum.Network) > 0)
                    {
                        netFinder.Abort();
                        netSearchComplite.Set();
                    }
                }
                else
                {
                    // The field is cleared only if it still holds this search's thread. A newer
                    // StartFind has already swapped in its own thread or null, so the returned
                    // value differs from usbFinder and this search counts as superseded.
                    superseded = Interlocked.CompareExchange(ref _usb_finder_thread, null, usbFinder) != usbFinder;
                    Interlocked.CompareExchange(ref _net_finder_thread, null, netFinder);
                    // Gives late replies up to one more second to reach the still-running
                    // listeners; a StopFind cuts this wait short.
                    _stopFind.WaitOne(1000);
                    if (!superseded && RetomFindCompliteEvent != null)
                        RetomFindCompliteEvent(Info.RetomInfo, new EventArgs());
                }
                // A newer search that took over this one also takes over a listener started here.
                if ((interfaces & FindInterfacesEnum.Network) > 0 && !listener && !superseded)
                {
                    // Aborts all listener threads, which is only correct because no caller-owned
                    // listener was running when the search began.
                    StopListener();
                    _findListener = false;
                }
            }
            // Clears the fields on the stop path and any other path that skipped the exchanges
            // above, again only if they still hold this search's threads.
            Interlocked.CompareExchange(ref _usb_finder_thread, null, usbFinder);
            Interlocked.CompareExchange(ref _net_finder_thread, null, netFinder);
        }

        /// <summary>
        /// Остановить поиск реТОМ-ов в сети.
        /// </summary>
        public static void StopFind(Boolean fireEvent = true)
        {
            // The event stays set until the next StartFind resets it. It ends both the WaitAny in
            // StartFind and the between-round wait of the broadcast thread.
            _stopFind.Set();
        }

        /// <summary>
        /// Releases the driver under the same lock the USB finder uses; the next USB search creates
        /// a new one.
        /// </summary>
        public static void DestroyZRetEx()
        {
            lock (_lockZRetEx)
            {
                if (_zRetEx != null)
                {
                    _zRetEx.DestroyRetomDriver();
                    _zRetEx = null;
                }
            }
        }
        /// <summary>
        /// Completion callback for Listener's BeginReceive. EndReceive fills e with the sender's
        /// endpoint. If it throws, for example because the client was closed, the listener is still
        /// released and nothing is parsed.
        /// </summary>
        private static void ReceiveFindDadagrammCallback(IAsyncResult ar)
        {
            UdpClient u = ((UdpState)(ar.AsyncState)).u;
            IPEndPoint ipLocalEndPoint = ((UdpState)(ar.AsyncState)).ipLocalEndPoint;
            IPEndPoint e = ((UdpState)(ar.AsyncState)).ipEndPoint;
            AutoResetEvent reciveComplite = ((UdpState)(ar.AsyncState)).reciveComplite;
            byte[] receiveBytes = null;
            try
            {
                receiveBytes = u.EndReceive(ar, ref e);
            }
            catch
            {
                reciveComplite.Set();
                return;
            }
            // Signalled before parsing, so Listener can post the next receive while this datagram
            // is decoded.
            reciveComplite.Set();
            string receiveString = Encoding.ASCII.GetString(receiveBytes, 0, receiveBytes.Length);
            ReceiveFindDadagrammCallback(ipLocalEndPoint, e, receiveString);
        }
        /// <summary>
        /// Only text that starts with "DCM-01" is handled. Anything else is dropped, including the
        /// FIND and SETNET texts this class sends to the same port. Each field is a "key:value"
        /// pair found by a word-bounded regex. Only the first match counts, and a missing key
        /// leaves its field null. For example, "state:ready" yields pState "ready".
        /// </summary>
        private static void ReceiveFindDadagrammCallback(IPEndPoint ipLocalEndPoint, IPEndPoint ipEndPoint, String receiveString)
        {
            Regex re = new Regex("^(DCM-01)");
            if (re.IsMatch(receiveString))
            {
                //MAC адрес
                String pMAC = null;
                //MAC интерфейса с которого были совершены поиск (так же это MAC?)
                String pMAC_Assoc = null;
                //Тип РЕТОМ
                String pRET_Type = null;
                //Текущая версия прошивки РЕТОМ
                String pFirmware = null;
                //IP адрес РЕТОМ
                IPAddress pIP = null;
                //IP шлюза РЕТОМ
                IPAddress pIP_GW = null;
                //NETMAST РЕТОМ
                IPAddress pMask = null;
                //Серийный номер РЕТОМ
                String pSerialNumber = null;
                //Состояние РЕТОМ
                String pState = null;
                MatchCollection m;
                // Six colon-separated pairs of word characters; the value is passed on exactly as
                // received.
                m = new Regex(@"\bmac:(?<mac>\w\w:\w\w:\w\w:\w\w:\w\w:\w\w)\b").Matches(receiveString);
                if (m.Count > 0)
                    pMAC = m[0].Groups["mac"].Value;
                m = new Regex(@"\bmac_assoc:(?<mac_assoc>\w\w:\w\w:\w\w:\w\w:\w\w:\w\w)\b").Matches(receiveString);
                if (m.Count > 0)
                    pMAC_Assoc = m[0].Groups["mac_assoc"].Value;
                // Unlike the other text fields, the type also allows hyphens.
                m = new Regex(@"\bret_type:(?<ret_type>[\w-]+)\b").Matches(receiveString);
                if (m.Count > 0)
                    pRET_Type = m[0].Groups["ret_type"].Value;
                m = new Regex(@"\bfw:(?<fw>[\w\.]+)\b").Matches(receiveString);
                if (m.Count > 0)
                    pFirmware = m[0].Groups["fw"].Value;
                // The pattern accepts any digit runs, and TryParse then decides. A value with an
                // octet such as 999 fails to parse and leaves pIP null.
                m = new Regex(@"\bm_sip:(?<sip>[\d]+\.[\d]+\.[\d]+\.[\d]+)\b").Matches(receiveString);
                if (m.Count > 0)
                    IPAddress.TryParse(m[0].Groups["sip"].Value, out pIP);
                m = new Regex(@"\bgwip:(?<gwip>[\d]+\.[\d]+\.[\d]+\.[\d]+)\b").Matches(receiveString);
                if (m.Count > 0)
                    IPAddress.TryParse(m[0].Groups["gwip"].Value, out pIP_GW);
                m = new Regex(@"\bsm:(?<mask>[\d]+\.[\d]+\.[\d]+\.[\d]+)\b").Matches(receiveString);
                if (m.Count > 0)
                    IPAddress.TryParse(m[0].Groups["mask"].Value, out pMask);
                // The key is matched case-sensitively as "ID:", and the value is word characters
                // only.
                m = new Regex(@"\bID:(?<SerailNumber>[\w]+)\b").Matches(receiveString);
                if (m.Count > 0)
                    pSerialNumber = m[0].Groups["SerailNumber"].Value;
                m = new Regex(@"\bstate:(?<state>[\w]+)\b").Matches(receiveString);
                if (m.Count > 0)
                    pState = m[0].Groups["state"].Value;

                // Finds the local interface that owns the address the listener was bound to. From
                // it, the code takes the MAC, the mask of that address (stored in localIP) and the
                // first gateway. Once localMAC is non-empty, later interfaces are skipped.
                System.Net.NetworkInformation.NetworkInterface[] networkInterfaces = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
                String localMAC = String.Empty;
                System.Net.IPAddress localIP = null, gateway = null;
                foreach (var networkInterface in networkInterfaces)
                {
                    if (localMAC == String.Empty)
                    {
                        System.Net.NetworkInformation.IPInterfaceProperties networkInterfaceProperties = networkInterface.GetIPProperties();
                        foreach (var unicastAddress in networkInterfaceProperties.UnicastAddresses)
                        {
                            if (unicastAddress.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork &&
                                unicastAddress.Address.Equals(ipLocalEndPoint.Address))
                            {
                                // Bytes become uppercase hex pairs joined by ':'. An interface
                                // with no physical address yields an empty string, so the scan
                                // goes on to the next interface.
                                localMAC = String.Join(":", networkInterface.GetPhysicalAddress().GetAddressBytes().Select(z => z.ToString("X2")).ToArray());
                                localIP = unicastAddress.IPv4Mask;
                                var gatewayAddress = networkInterfaceProperties.GatewayAddresses.FirstOrDefault();
                                if (gatewayAddress != null)
                                    gateway = gatewayAddress.Address;
                            }
                        }
                    }
                }
                // The network form of the event arguments: the device's reported addresses, then
                // the local address, mask and gateway, then the device MAC, local MAC and
                // association MAC, serial, firmware, type and state.
                if (RetomFindEvent != null)
                    RetomFindEvent(null,
                        new RetomFindEventArg(
                            pIP,
                            pIP_GW,
                            pMask,
                            ipLocalEndPoint.Address,
                            localIP,
                            gateway,
                            pMAC,
                            localMAC,
                            pMAC_Assoc,
                            pSerialNumber,
                            pFirmware,
                            pRET_Type,
                            pState
                            ));
            }
        }

        /// <summary>
        /// Установить ассоциацию между РЕТОМ-ом и компьютером, с которого запущена программа.
        /// </summary>
        /// <returns>true если ассоциация была установлена, false если ассоциация не была установлена</returns>
        public static bool SetAssocciation(Retom retom, Action<Int32> worker = null)
        {
            // Local addresses from which the device can be reached. The first one picks the
            // interface whose MAC is sent. The exchange then runs: connect, start message, check
            // the four-byte reply, MAC message, check the confirmation, return true. Any mismatch
            // or socket error throws.
            IList<System.Net.NetworkInformation.UnicastIPAddressInformation> unicastAdresses = GetNetworkInterfaces(retom.Communication.NET_IPAddress, retom.Communication.NET_Netmask);

            byte[] recivebuffer = new byte[1024];
            // Shared by both watchdogs below; it is set after each Receive so the pending watchdog
            // returns without closing the socket.
            AutoResetEvent reciveMessage = new AutoResetEvent(false);
            IPEndPoint remoteRetomIPEndPoint = new IPEndPoint(retom.Communication.NET_IPAddress, _assocciatePort);
            Socket sender = new Socket(
                retom.Communication.NET_IPAddress.AddressFamily,
                SocketType.Stream,
                ProtocolType.Tcp);
            try
            {
            // Blocking TCP connect to the association service. A failure throws to the caller and
            // the socket is closed.
            sender.Connect(remoteRetomIPEndPoint);

            //Таймаут на отмену ассоциации, если вдруг Привязка не пришла.
            sender.Send(_assocciate_start_msg);

            // Watchdog for the first reply. It calls worker with 10, 9, ... 0 and waits up to one
            // second after each call, about 11 seconds in all. If no reply arrives, it closes the
            // socket, so the blocking Receive below throws.
            ThreadPool.QueueUserWorkItem((param) =>
            {
                for (Int32 i = 10; i >= 0; i--)
                {
                    if (worker != null)
                        worker(i);
                    if (reciveMessage.WaitOne(1000))
                        return;
                }
                if (sender != null && sender.Connected)
                    sender.Close();
            }
           );
            // A single Receive into the 1024-byte buffer; the reply must be exactly as long as
            // _assocciate_start_complite_msg and match it byte for byte.
            int revCount = 0;
            revCount = sender.Receive(recivebuffer);
            reciveMessage.Set();
            //Количество байт ответа должнго быть равным 4
            if (revCount != _assocciate_start_complite_msg.Count())
            {
                // The logged hex dump covers the whole 1024-byte buffer, not only the bytes
                // received.
                Logging.LogWriteLine(String.Format("Ошибка ассоциации. РЕТОМ вернул неожиданный ответ. Не верная длина ответа: {0} [{1}]", revCount, BitConverter.ToString(recivebuffer)), Logging.LogLevelEnum.KeyStep);
                throw new Exception("Ошибка ассоциации. РЕТОМ вернул неожиданный ответ.");
            }
            //а каждый байт ранее оговоренному ответу
            for (int j = 0; j < _assocciate_start_complite_msg.Count(); j++)
            {
                // The first byte that differs from the expected reply ends the exchange with an
                // exception; the finally block still closes the socket.
                if (_assocciate_start_complite_msg[j] != recivebuffer[j])
                {
                    Logging.LogWriteLine(String.Format("Ошибка ассоциации. РЕТОМ вернул неожиданный ответ: {0} ", BitConverter.ToString(recivebuffer)), Logging.LogLevelEnum.KeyStep);
                    throw new Exception("Ошибка ассоциации. РЕТОМ вернул неожиданный ответ.");
                }
            }
            // The MAC is written into the static message array in place. When no local address
            // matches, the bytes left from an earlier call are sent again.
            if (unicastAdresses.Count > 0)
            {
                IEnumerable<IPAddress> localIPAdresses = Dns.GetHostAddresses(Dns.GetHostName()).Where(i => i.AddressFamily == AddressFamily.InterNetwork);
                if (localIPAdresses == null || localIPAdresses.Count() == 0)
                    throw new Exception("Не найдены сетевые интерфейсы.");

                // A match needs an IPv4 unicast address that is both a host address and the first
                // address GetNetworkInterfaces returned. Its interface's MAC is then copied.
                foreach (var localIP in localIPAdresses)
                {
                    NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
                    foreach (var networkInterface in networkInterfaces)
                    {
                        System.Net.NetworkInformation.IPInterfaceProperties networkInterfaceProperties = networkInterface.GetIPProperties();
                        foreach (var unicastAddress in networkInterfaceProperties.UnicastAddresses)
                        {
                            //Ищу сетевой интерфейс через который идет связь с реТОМ-ом.
                            if (unicastAddress.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork &&
                                unicastAddress.Address.Equals(localIP) && //Адрес сетевого подключения 
                                unicastAddress.Address.Equals(unicastAdresses.First().Address)) //совпадает с запрошенным
                            {
                                byte[] mac = networkInterface.GetPhysicalAddress().GetAddressBytes();
                                //Передаю МАС адрес подключения.
                                for (int i = 0; i < mac.Count(); i++)
                                {
                                    // The MAC goes at offset 2, so a six-byte MAC fills bytes 2 to
                                    // 7 of the eight-byte message.
                                    _assocciate_send_MAC_msg[i + 2] = mac[i];
                                }
                            }
                        }
                    }
                }
            }
            sender.Send(_assocciate_send_MAC_msg);
            
            //Если в течении секунуд 10 реТОМ не наставил ассоциацию, то будет вызвано исключение через Timeout сокета
            ThreadPool.QueueUserWorkItem((param) =>
            {
                // Second watchdog: if the confirmation does not arrive within 10 seconds, closing
                // the socket makes the Receive below throw.
                if (!reciveMessage.WaitOne(10000))
                   sender.Close();
            }
           );

            revCount = sender.Receive(recivebuffer);
            reciveMessage.Set();
            // Only the first four bytes are compared with the OK reply. A reply matching
            // _assocciate_send_MAC_error_msg fails here like any other mismatch.
            for (int j = 0; j < _assocciate_send_MAC_OK_msg.Count(); j++)
            {
                if (_assocciate_send_MAC_OK_msg[j] != recivebuffer[j])
                {
                    Logging.LogWriteLine(String.Format("Ошибка ассоциации. РЕТОМ вернул неожиданный ответ: {0} ", BitConverter.ToString(recivebuffer)), Logging.LogLevelEnum.KeyStep);
                    throw new Exception("Ошибка ассоциации. Потвержения ассоциации.");
                }
            }
            return true;
            }
            finally
            {
                // Runs on success and on every exception. Closing the socket also makes the
                // watchdog's own Close a no-op path.
                sender.Close();
            }
        }

        /// <summary>
        /// Broadcasts one SETNET datagram from each local IPv4 address to listenPort. The loop runs
        /// at least once, so the method returns true whenever it does not throw. The datagram names
        /// the device by serial number and carries this host's MAC for the sending interface.
        /// </summary>
        public static bool SetIPAddress(Retom retom, IPAddress newAddress, IPAddress newNetMask, IPAddress newGWAddress)
        {
            IEnumerable<IPAddress> localIPAdresses = Dns.GetHostAddresses(Dns.GetHostName()).Where(i => i.AddressFamily == AddressFamily.InterNetwork);
            if (localIPAdresses == null || localIPAdresses.Count() == 0)
                throw new Exception("Не найдены сетевые интерфейсы.");
            _listener = true;
            if (_listenThread == null)
                _listenThread = new List<Thread>();
            IPEndPoint remoteEndPoint = new IPEndPoint(FindAddress, listenPort);
            bool complite = false;

            foreach (var localIP in localIPAdresses)
            {
                // Same MAC lookup as in the reply parser, here keyed by the sending address; it
                // stays empty if that interface has no physical address.
                System.Net.NetworkInformation.NetworkInterface[] networkInterfaces = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
                String localMAC = String.Empty;
                foreach (var networkInterface in networkInterfaces)
                {
                    if (localMAC == String.Empty)
                    {
                        System.Net.NetworkInformation.IPInterfaceProperties networkInterfaceProperties = networkInterface.GetIPProperties();
                        foreach (var unicastAddress in networkInterfaceProperties.UnicastAddresses)
                        {
                            if (unicastAddress.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork &&
                                unicastAddress.Address.Equals(localIP))
                            {
                                localMAC = String.Join(":", networkInterface.GetPhysicalAddress().GetAddressBytes().Select(z => z.ToString("X2")).ToArray());
                            }
                        }
                    }
                }
                // Used only to choose the address family of the socket. The datagram still goes to
                // the broadcast address FindAddress.
                IPEndPoint localRetomIPEndPoint = new IPEndPoint(newAddress, listenPort);

                using (Socket _sender = new Socket(localRetomIPEndPoint.AddressFamily, SocketType.Dgram, ProtocolType.Udp))
                {
                    _sender.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);
                    _sender.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                    _sender.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontRoute, true);
                    _sender.Bind(new IPEndPoint(localIP, 0));
                    string textForSend = String.Format("SETNET {0} RetID:{1} sip:{2}", localMAC, retom.RetomSN.ToString(), newAddress.ToString());
                    if (newNetMask != null)
                        textForSend += String.Format(" sm:{0}", newNetMask.ToString());
                    if (newGWAddress != null)
                        textForSend += String.Format(" gwip:{0}", newGWAddress.ToString());
                    _sender.SendTo(
                        Encoding.ASCII.GetBytes(textForSend),
                        remoteEndPoint);
                    _sender.Close();
                }
                // Set after every address, so one successful send is enough for a true result.
                complite = true;
            }
            return complite;
        }

        /// <summary>
        /// Получить сетевые интерфейсы компьютера, с которых можно достучаться до устройства с заданным адресом и маской.
        /// </summary>
        /// <param name="address">адрес устройства</param>
        /// <param name="netmask">маска устройства</param>
        /// <returns></returns>
        public static IList<UnicastIPAddressInformation> GetNetworkInterfaces(IPAddress address, IPAddress netmask)
        {
            // Collects local IPv4 unicast addresses on the device's subnet. The subnet test is
            // made in both directions, once with the local address's mask and once with the
            // device's netmask, and both must pass.
            List<UnicastIPAddressInformation> unicastAddresses = new List<UnicastIPAddressInformation>();
            IEnumerable<IPAddress> localIPAdresses = Dns.GetHostAddresses(Dns.GetHostName()).Where(i => i.AddressFamily == AddressFamily.InterNetwork);
            if (localIPAdresses == null || localIPAdresses.Count() == 0)
                throw new Exception("Не найдены сетевые интерфейсы.");

            // localIP is not part of the test, so the interface scan repeats once per host
            // address.
            foreach (var localIP in localIPAdresses)
            {
                NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
                foreach (var networkInterface in networkInterfaces)
                {
                    IPInterfaceProperties networkInterfaceProperties = networkInterface.GetIPProperties();
                    foreach (var unicastAddress in networkInterfaceProperties.UnicastAddresses)
                    {
                        if (unicastAddress.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork &&
                            address.IsInSameSubnet(unicastAddress.Address, unicastAddress.IPv4Mask) &&
                            unicastAddress.Address.IsInSameSubnet(address, netmask)
                            && !unicastAddresses.Contains(unicastAddress)
                            )
                            unicastAddresses.Add(unicastAddress);
                    }
                }
            }
            // Fallback when no address shares the device's subnet: the first IPv4 address found
            // qualifies, provided its interface has a gateway, and is returned as a one-element
            // list.
            if (unicastAddresses.Count == 0)
            {
                foreach (var localIP in localIPAdresses)
                {
                    NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
                    foreach (var networkInterface in networkInterfaces)
                    {
                        IPInterfaceProperties networkInterfaceProperties = networkInterface.GetIPProperties();
                        foreach (var unicastAddress in networkInterfaceProperties.UnicastAddresses)
                        {
                            //Обрабатываю только шлюзовые адреса
                            if (unicastAddress.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                            {
                                var gatewayAddress = networkInterfaceProperties.GatewayAddresses.FirstOrDefault();
                                if (gatewayAddress != null)
                                {
                                    unicastAddresses.Add(unicastAddress);
                                    return unicastAddresses;
                                }
                            }
                        }
                    }
                }
            }
            // May be empty when no subnet matches and no interface has a gateway; SetAssocciation
            // then skips the MAC lookup.
            return unicastAddresses;
        }

        /// <summary>
        /// Послать ARP запрос на получение MAC ресурса.
        /// В случае успешного ответа - ресурс будет доступен.
        /// </summary>
        /// <param name="DestIP">IP ресурса.</param>
        /// <param name="SrcIP">Локальный интерфейс, с которого направлен запро (можно указать  0).</param>
        /// <param name="pMacAddr">Байтовый массив для получения MAC ресурса.</param>
        /// <param name="PhyAddrLen">Длинна потока байт для получения MAC ресурса.</param>
        /// <returns></returns>
        [DllImport("iphlpapi.dll", ExactSpelling = true)]
        public extern static ARPStatusEnum SendARP(int DestIP, int SrcIP, byte[] pMacAddr, ref uint PhyAddrLen);

        /// <summary>
        /// Sends an ARP request for the device from every local IPv4 address in parallel, then
        /// waits for all of them. The results and the MAC buffer are ignored and shared across the
        /// calls. BitConverter keeps the address bytes in memory order, the layout the native call
        /// expects.
        /// </summary>
        public static void SendARPtoAll(System.Net.IPAddress retomIP)
        {
            byte[] macAddr = new byte[6];
            uint macAddrLen = (uint)macAddr.Length;

            int retomAddress = BitConverter.ToInt32(retomIP.GetAddressBytes(), 0);
            List<System.Net.IPAddress> localIPAdresses = Dns.GetHostAddresses(Dns.GetHostName()).Where(i => i.AddressFamily == AddressFamily.InterNetwork).ToList();
            if (localIPAdresses == null || localIPAdresses.Count() == 0)
                throw new Exception("Не найдены сетевые интерфейсы.");
            // One participant per work item plus the caller, so the final SignalAndWait returns
            // only after every request has finished.
            System.Threading.Barrier _commandBarrier = new System.Threading.Barrier(localIPAdresses.Count + 1, b => { });
            foreach (var localIP in localIPAdresses)
            {
                ThreadPool.QueueUserWorkItem((param) =>
                    {
                        try
                        {
                            SendARP(retomAddress, BitConverter.ToInt32(localIP.GetAddressBytes(), 0), macAddr, ref macAddrLen);
                        }
                        catch
                        {
                        }
                        // Exceptions are swallowed above so every work item reaches the barrier; a
                        // missing participant would block the caller forever.
                        _commandBarrier.SignalAndWait();
                    }
                    );
            }
            _commandBarrier.SignalAndWait();
        }

        /// <summary>
        /// Запустить слушателя ответов от реТОМ-ов.
        /// </summary>
        /// <returns></returns>
        public static bool StartListener()
        {
            // A non-empty list means listeners are already running; it returns true without taking
            // the lock.
            if (RetomFind._listenerThreads == null)
                return false;
            if (RetomFind._listenerThreads.Count > 0)
                return true;

            lock (_listenerThreads)
            {
                IEnumerable<IPAddress> localIPAdresses = Dns.GetHostAddresses(Dns.GetHostName()).Where(i => i.AddressFamily == AddressFamily.InterNetwork);
                if (localIPAdresses == null || localIPAdresses.Count() == 0)
                    return false;
                foreach (var localIP in localIPAdresses)
                {
                    // One listener thread per local address. If the thread does not report a
                    // successful bind within 500 ms, for example because the port is taken, it is
                    // aborted and skipped. The result is true when at least one listener is
                    // running.
                    Thread t = new Thread(new ParameterizedThreadStart(Listener));
                    if (t != null)
                    {
                        using (ManualResetEvent _reciveError = new ManualResetEvent(false))
                        {
                            // The tuple passes the bind signal, the address to bind and the port.
                            t.Start(new Tuple<ManualResetEvent, IPAddress, int>(_reciveError, localIP, listenPort));
                            if (!_reciveError.WaitOne(500))
                            {
                                t.Abort();
                                continue;
                            }
                        }
                        _listenerThreads.Add(t);
                    }
                }
            }
            return _listenerThreads.Count > 0;
        }

        /// <summary>
        /// Остановить слушателя ответов от реТОМ-ов.
        /// </summary>
        public static void StopListener()
        {
            // Each abort lands in Listener's catch, and its finally closes the UDP client, which
            // frees the port for a later StartListener.
            if (_listenerThreads == null || _listenerThreads.Count == 0)
                return;

            lock (_listenerThreads)
            {
                // Iterates a copy so the list can be cleared after the loop.
                foreach (var thread in _listenerThreads.ToArray())
                {
                    thread.Abort();
                }
                _listenerThreads.Clear();
            }
        }

        /// <summary>
        /// True while any listener thread from StartListener is registered; StopListener clears the
        /// list.
        /// </summary>
        public static bool IsListener
        {
            get
            {
                return _listenerThreads != null && _listenerThreads.Count > 0;
            }
        }

        /// <summary>
        /// Binds a UdpClient to one local address on the given port, reports the bind to
        /// StartListener, then loops forever with one receive outstanding at a time. It runs until
        /// aborted or until a socket error ends it.
        /// </summary>
        private static void Listener(object param)
        {
            Tuple<ManualResetEvent, IPAddress, int> p = (Tuple<ManualResetEvent, IPAddress, int>)param;
            if (p == null)
                return;

            IPAddress any = IPAddress.Any;
            // Initial remote endpoint handed to EndReceive, which overwrites it with each
            // datagram's sender.
            IPEndPoint remoteEndPoint = new IPEndPoint(any, listenPort);
            IPEndPoint localEndPoint = new IPEndPoint(p.Item2, p.Item3);
            using (UdpClient u = new UdpClient())
            {
                UdpState s = new UdpState();
                s.u = u;
                s.ipEndPoint = remoteEndPoint;
                s.ipLocalEndPoint = localEndPoint;
                s.reciveComplite = new AutoResetEvent(false);
                try
                {
                    // A bind failure skips the Set below, so StartListener's 500 ms wait times out
                    // and it drops this thread.
                    u.Client.Bind(localEndPoint);
                    p.Item1.Set();
                    while (true)
                    {
                        u.BeginReceive(new AsyncCallback(ReceiveFindDadagrammCallback), s);
                        // Blocks until the callback has finished EndReceive, so only one
                        // BeginReceive is pending on the client.
                        s.reciveComplite.WaitOne();
                    }
                }
                catch(Exception e)
                {
                    // Any exception, including the abort from StopListener, is written to the
                    // console and ends this listener.
                    System.Console.WriteLine(e.ToString());
                }
                finally
                {
                    u.Close();
                }
            }
        }
    }
}

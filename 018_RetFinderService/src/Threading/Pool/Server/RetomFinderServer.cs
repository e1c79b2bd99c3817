/*
 * Runs one pipe endpoint per client. A background timer adds a new endpoint whenever all current
 * ones are connected, up to BaseRetomFindPool.MaxServerCount. Client requests live in three lists.
 * The check-access and ping lists are replaced by fresh copies under _listLock, while the search
 * list is changed in place under a lock on itself. When an endpoint goes from connected to
 * disconnected, its entries are removed from all lists and DisconnectEvent fires. Dispose stops
 * the timer and disposes every endpoint.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using QuaneDor.Info;
using RetFinderService.Threading.Pool.Base;

namespace RetFinderService.Threading.Pool.Server
{
    /// <summary>
    /// Сервер службы: держит по каналу на каждого клиента (до BaseRetomFindPool.MaxServerCount)
    /// и списки их запросов - проверка доступа, пинг, поиск.
    /// </summary>
    internal class RetomFinderServer : IDisposable
    {
        /// <summary>
        /// Chooses which of the two copy-on-write lists AddRetom and RemoveRetom work on.
        /// </summary>
        internal enum ListEnum
        {
            CheckAccsess,
            Ping
        }

        /// <summary>
        /// Запрос клиента: его канал и ретом (для поиска - без ретома)
        /// </summary>
        internal class RetomServerStruct
        {
            public RetomFindPoolServer Server { get; set; }
            public Retom Retom { get; set; }
            /// <summary>
            /// null - поиск ещё не начат; false - идёт цикл поиска
            /// </summary>
            public bool? IsCompliteTesting { get; set; }
        }

        /// <summary>
        /// Also serves as the lock for the endpoint pool in IsConnected, MonitorServers and
        /// Dispose.
        /// </summary>
        private readonly List<RetomFindPoolServer> _servers = new List<RetomFindPoolServer>();
        /// <summary>
        /// Endpoints seen connected at least once, needed to detect the connected-to-disconnected
        /// change. An endpoint that never connected is never reported as disconnected.
        /// </summary>
        private readonly HashSet<RetomFindPoolServer> _connectedServers = new HashSet<RetomFindPoolServer>();
        private readonly object _listLock = new object();
        private readonly Timer _monitor;
        /// <summary>
        /// Checked under the _servers lock, so a timer tick that arrives after Dispose does
        /// nothing.
        /// </summary>
        private bool _isDisposed;

        /// <summary>
        /// Клиент отключился
        /// </summary>
        public event EventHandler DisconnectEvent;

        /// <summary>
        /// Списки проверки доступа и пинга заменяются целиком при изменении,
        /// поэтому их можно перебирать без блокировки.
        /// </summary>
        public List<RetomServerStruct> CheckAccsessList { get; private set; }
        public List<RetomServerStruct> PingList { get; private set; }
        /// <summary>
        /// Список поиска меняется под блокировкой самого списка
        /// </summary>
        public List<RetomServerStruct> SearchList { get; private set; }

        /// <summary>
        /// Starts with one idle endpoint so the first client can connect. The monitor first runs
        /// after 200 ms and then every 200 ms.
        /// </summary>
        public RetomFinderServer()
        {
            CheckAccsessList = new List<RetomServerStruct>();
            PingList = new List<RetomServerStruct>();
            SearchList = new List<RetomServerStruct>();
            _servers.Add(new RetomFindPoolServer(this));
            _monitor = new Timer(MonitorServers, null, 200, 200);
        }

        public bool IsConnected
        {
            get
            {
                lock (_servers)
                    return _servers.Any(x => x.IsConnected);
            }
        }

        /// <summary>
        /// Следит за каналами: снимает запросы отключившихся клиентов и держит один свободный канал
        /// для следующего клиента.
        /// </summary>
        private void MonitorServers(object state)
        {
            // A tick that cannot take the lock at once is skipped, so overlapping timer callbacks,
            // or a tick during Dispose, never run the body twice.
            if (!Monitor.TryEnter(_servers))
                return;
            List<RetomFindPoolServer> disconnected = new List<RetomFindPoolServer>();
            try
            {
                if (_isDisposed)
                    return;
                foreach (var server in _servers)
                {
                    if (server.IsConnected)
                        _connectedServers.Add(server);
                    else if (_connectedServers.Remove(server))
                        disconnected.Add(server);
                }
                // For example, with two endpoints both connected and the count below the limit, a
                // third is created; if either is idle, none is added. Nothing here removes an
                // endpoint from _servers before Dispose, so disconnected endpoints still count
                // toward the limit.
                if (_servers.All(x => x.IsConnected) && _servers.Count < BaseRetomFindPool.MaxServerCount)
                    _servers.Add(new RetomFindPoolServer(this));
            }
            finally
            {
                Monitor.Exit(_servers);
            }
            // This runs after the lock is released, so list cleanup and event handlers never hold
            // _servers. DisconnectEvent fires once per disconnected client but does not say which
            // one.
            foreach (var server in disconnected)
            {
                RemoveServer(server);
                if (DisconnectEvent != null)
                    DisconnectEvent(this, EventArgs.Empty);
            }
        }

        private void RemoveServer(RetomFindPoolServer server)
        {
            lock (_listLock)
            {
                // Both lists are rebuilt rather than changed in place, so readers still
                // enumerating the old lists are unaffected.
                CheckAccsessList = CheckAccsessList.Where(x => x.Server != server).ToList();
                PingList = PingList.Where(x => x.Server != server).ToList();
            }
            // Called outside _listLock because the search list has its own lock.
            RemoveSearch(server);
        }

        internal void AddRetom(ListEnum list, RetomFindPoolServer server, Retom retom)
        {
            lock (_listLock)
            {
                // Any entry with the same client and Retom GUID is dropped first, so repeating a
                // request replaces it instead of duplicating it.
                var items = (list == ListEnum.CheckAccsess ? CheckAccsessList : PingList)
                            .Where(x => !(x.Server == server && x.Retom.GUID.Equals(retom.GUID))).ToList();
                items.Add(new RetomServerStruct() { Server = server, Retom = retom });
                // Publishing a new list reference leaves any list already being enumerated
                // untouched.
                if (list == ListEnum.CheckAccsess)
                    CheckAccsessList = items;
                else
                    PingList = items;
            }
        }

        internal void RemoveRetom(ListEnum list, RetomFindPoolServer server, Retom retom)
        {
            lock (_listLock)
            {
                if (list == ListEnum.CheckAccsess)
                    CheckAccsessList = CheckAccsessList.Where(x => !(x.Server == server && x.Retom.GUID.Equals(retom.GUID))).ToList();
                else
                    PingList = PingList.Where(x => !(x.Server == server && x.Retom.GUID.Equals(retom.GUID))).ToList();
            }
        }

        internal void AddSearch(RetomFindPoolServer server)
        {
            // Locking on SearchList works because the property is set only in the constructor, so
            // every caller locks the same object.
            lock (SearchList)
            {
                // Each client has at most one search entry, however many search commands it sends.
                if (!SearchList.Any(x => x.Server == server))
                    SearchList.Add(new RetomServerStruct() { Server = server });
            }
        }

        internal void RemoveSearch(RetomFindPoolServer server)
        {
            lock (SearchList)
                SearchList.RemoveAll(x => x.Server == server);
        }

        public void Dispose()
        {
            // Holding the pool lock means a running monitor tick either finishes first or later
            // sees _isDisposed and returns.
            lock (_servers)
            {
                _isDisposed = true;
                _monitor.Dispose();
                foreach (var server in _servers)
                    server.Dispose();
                _servers.Clear();
            }
        }
    }
}

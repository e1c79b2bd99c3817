/*
 * Client side of the RetomFinder pipe pool, exported through MEF as IRetomFinderClient. The
 * constructor binds the base class's result callbacks to ordinary .NET events that carry this
 * object as sender. CheckService must connect before any command can succeed. Each command then
 * goes through Send, which reports false when the client is disconnected or the command throws,
 * and otherwise returns the connection state afterwards.
 */
using System;
using System.ComponentModel.Composition;
using System.ServiceProcess;
using QuaneDor.Info;
using QuaneDor.Info.Find;
using RetFinderService.Threading.Pool.Base;

namespace RetFinderService.Threading.Pool.Client
{
    /// <summary>
    /// Клиент службы RetomFinder для программ, которые загружают его через MEF из папки программы
    /// (DirectoryCatalog(".", "*.exe")).
    /// </summary>
    [Export(typeof(IRetomFinderClient))]
    internal class RetomFinderClient : BaseRetomFindPool, IRetomFinderClient
    {
        /// <summary>
        /// Backing field for the explicitly implemented ping event. The explicit form is needed
        /// because the base class has a member named OnPingRetomResultCommandResive, which the
        /// constructor assigns.
        /// </summary>
        private EventHandler<RetomEventHandlerArg> _onPingRetomResult;

        public event EventHandler OnSearchComplite;
        public event EventHandler<RetomSearchEventHandlerArg> OnRetomSearchMessageResive;

        event EventHandler<RetomEventHandlerArg> IRetomFinderClient.OnPingRetomResultCommandResive
        {
            add { _onPingRetomResult += value; }
            remove { _onPingRetomResult -= value; }
        }

        public RetomFinderClient()
        {
            OnPingRetomResultCommandResive = replay =>
            {
                // The handler is copied to a local, so an unsubscribe between the check and the
                // call cannot cause a null reference.
                var handler = _onPingRetomResult;
                if (handler != null)
                    handler(this, new RetomEventHandlerArg(replay));
            };
            OnSearchRetomResultCommandResive = (retom, replay) =>
            {
                var handler = OnRetomSearchMessageResive;
                if (handler != null)
                    handler(this, new RetomSearchEventHandlerArg(retom, replay));
            };
            OnSearchCompliteCommandResive = () =>
            {
                var handler = OnSearchComplite;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            };
        }

        /// <summary>
        /// Подключается к службе; остановленную службу запускает. Не установленная служба даёт
        /// InvalidOperationException.
        /// </summary>
        public bool CheckService()
        {
            // An existing connection returns at once, without touching the service.
            if (IsConnected)
                return true;
            using (ServiceController service = new ServiceController("RetomFinder"))
            {
                // Only the Stopped state triggers a start; states such as StartPending or Paused
                // go straight to InitClient. WaitForStatus throws
                // System.ServiceProcess.TimeoutException if the service is not running within 5
                // seconds.
                if (service.Status == ServiceControllerStatus.Stopped)
                {
                    service.Start();
                    service.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, 5));
                }
            }
            InitClient(GUID);
            return IsConnected;
        }

        bool IRetomFinderClient.StartCheckAccessRetom(Retom retom)
        {
            // The command is wrapped in a lambda, so any exception it throws is caught inside
            // Send.
            return Send(() => StartCheckAccessRetom(retom));
        }

        bool IRetomFinderClient.StopCheckAccessRetom(Retom retom)
        {
            return Send(() => StopCheckAccessRetom(retom));
        }

        bool IRetomFinderClient.StartPingRetom(Retom retom)
        {
            return Send(() => StartPingRetom(retom));
        }

        bool IRetomFinderClient.StopPingRetom(Retom retom)
        {
            return Send(() => StopPingRetom(retom));
        }

        public bool StartSearchRetoms()
        {
            return Send(SearchCommand);
        }

        public bool StopSearchRetoms()
        {
            return Send(StopSearchCommand);
        }

        /// <summary>
        /// Команда принята службой (результат 1)
        /// </summary>
        private bool Send(Action command)
        {
            if (!IsConnected)
                return false;
            try
            {
                command();
            }
            catch (Exception)
            {
                return false;
            }
            // Returns the connection state rather than true, so a command that dropped the pipe
            // reports false.
            return IsConnected;
        }
    }
}

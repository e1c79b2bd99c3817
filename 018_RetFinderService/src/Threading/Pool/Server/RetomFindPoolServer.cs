using QuaneDor.Info;
using RetFinderService.Threading.Pool.Base;

namespace RetFinderService.Threading.Pool.Server
{
    /// <summary>
    /// Серверный конец канала для одного клиента службы. Команды клиента заносят его запросы
    /// в списки RetomFinderServer, по которым служба ведёт поиск.
    /// </summary>
    internal class RetomFindPoolServer : BaseRetomFindPool
    {
        /// <summary>
        /// Состояние проверки доступа в текущем цикле поиска
        /// </summary>
        public enum CheckAccessRetomStateEnum
        {
            Running,
            Complited
        }

        private readonly RetomFinderServer _finderServer;

        internal RetomFindPoolServer(RetomFinderServer finderServer)
            : base(false)
        {
            _finderServer = finderServer;
        }

        public CheckAccessRetomStateEnum CheckAccessRetomState { get; set; }

        /// <summary>
        /// Клиенту уже отправлялся результат проверки доступа
        /// </summary>
        public bool IsSendResult { get; set; }

        protected override void OnStartCheckAccessRetomCommandResive(Retom retom)
        {
            IsSendResult = false;
            _finderServer.AddRetom(RetomFinderServer.ListEnum.CheckAccsess, this, retom);
        }

        protected override void OnStopCheckAccessRetomCommandResive(Retom retom)
        {
            _finderServer.RemoveRetom(RetomFinderServer.ListEnum.CheckAccsess, this, retom);
        }

        protected override void OnStartPingRetomCommandResive(Retom retom)
        {
            _finderServer.AddRetom(RetomFinderServer.ListEnum.Ping, this, retom);
        }

        protected override void OnStopPingRetomCommandResive(Retom retom)
        {
            _finderServer.RemoveRetom(RetomFinderServer.ListEnum.Ping, this, retom);
        }

        protected override void OnSearchCommandResive()
        {
            _finderServer.AddSearch(this);
        }

        protected override void OnStopSearchCommandResive()
        {
            _finderServer.RemoveSearch(this);
        }

        /// <summary>
        /// Запрос поиска выполнен: клиент снимается со списка поиска и получает SearchComplite
        /// </summary>
        public new void SearchCompliteCommand()
        {
            _finderServer.RemoveSearch(this);
            base.SearchCompliteCommand();
        }
    }
}

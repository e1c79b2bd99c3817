using System;

namespace QuaneDor.Info.Find
{
    /// <summary>
    /// Интерфейс класса для взаимодействия сервера и ретома
    /// </summary>
    public interface IRetomFinderClient : IDisposable
    {
        /// <summary>
        /// Отправляет запрос для проверки доступа к ретому
        /// </summary>
        /// <param name="retom"></param>
        /// <returns></returns>
        bool StartCheckAccessRetom(Retom retom);
        /// <summary>
        /// Остановка проверки доступа к ретому
        /// </summary>
        /// <param name="retom"></param>
        /// <returns></returns>
        bool StopCheckAccessRetom(Retom retom);
        /// <summary>
        /// Делегат для события, когда ретом, на который были отправлены команды проверить доступ и пропинговать, 
        /// возвращает результат выполнения команды 
        /// в качестве агрумента передает ретом
        /// </summary>
        Action<Retom> OnCheckAccessRetomResultCommandResive { get; set; }
        /// <summary>
        /// Начать прорерку ретома на доступность
        /// </summary>
        /// <param name="retom"></param>
        /// <returns></returns>
        bool StartPingRetom(Retom retom);
        /// <summary>
        /// Остановка проверки ретома на доступность
        /// </summary>
        /// <param name="retom"></param>
        /// <returns></returns>
        bool StopPingRetom(Retom retom);
        /// <summary>
        /// Событие для контроля доступности отдельно выбранного ретома
        /// </summary>
        event EventHandler<RetomEventHandlerArg> OnPingRetomResultCommandResive;

        /// <summary>
        /// Запросить поиск всех ретомов в локальной сети
        /// </summary>
        /// <returns></returns>
        bool StartSearchRetoms();
        /// <summary>
        /// Остановить поиск ретомов в локальной сети
        /// </summary>
        /// <returns></returns>
        bool StopSearchRetoms();

        /// <summary>
        /// Событии окончания поиска
        /// </summary>
        event EventHandler OnSearchComplite;
        /// <summary>
        /// Событие получения сообщения о найденом ретоме
        /// </summary>
        event EventHandler<RetomSearchEventHandlerArg> OnRetomSearchMessageResive;

        /// <summary>
        /// Reports whether the finder service is available.
        /// </summary>
        bool CheckService();
    }
}

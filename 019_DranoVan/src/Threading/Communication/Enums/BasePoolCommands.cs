namespace DranoVan.Threading.Communication.Enums
{
    /// <summary>
    /// Перечень зарегистрированых задач пула
    /// </summary>
    internal enum BasePoolCommands
    {
        /// <summary>
        /// Вывод сообщений в лог
        /// </summary>
        LogWriteLine,

        /// <summary>
        /// Установка локали глобализации
        /// </summary>
        SetLocalization,

        /// <summary>
        /// Получение локали глобализации
        /// </summary>
        GetLocalization,

        /// <summary>
        /// Установка шаблона приложения
        /// </summary>
        SetTemplate,

        /// <summary>
        /// Получение шаблона приложения
        /// </summary>
        GetTemplate,

        /// <summary>
        /// Получить экземпляр активного RETOM
        /// </summary>
        GetRetomConfig,

        /// <summary>
        /// Установить экземпляр активного RETOM
        /// </summary>
        SetRetomConfig,

        /// <summary>
        /// Получить состояние активного режима виртуального устройства
        /// </summary>
        GetDemoMode,

        /// <summary>
        /// Установить состояние активного режима виртуального устройства
        /// </summary>
        SetDemoMode,

        /// <summary>
        /// Получить GUID драйвера RETOM
        /// </summary>
        GetRetomDriverGUID,

        /// <summary>
        /// Проверка мастер оболочка или нет
        /// </summary>
        IsMaster,

        /// <summary>
        /// Проверка активности канала связи с мастером
        /// </summary>
        CheckAccess,

        /// <summary>
        /// Освоюодить поток
        /// </summary>
        Release,

        /// <summary>
        /// Получить расширенный режим чтения или записи драйвера
        /// </summary>
        GetAdvancedMode,

        /// <summary>
        /// Установить расширенный режим чтения или записи драйвера
        /// </summary>
        SetAdvancedMode,

        /// <summary>
        /// Проверяет доступность программы для других пользователей
        /// </summary>
        CheckProgrammRun,


        /// <summary>
        /// Проверка доступности пула
        /// </summary>
        ServerIsBusy,

        /// <summary>
        /// Проверка доступности пула
        /// </summary>
        ServerIsFree,

        /// <summary>
        /// Запустить поиск устройств
        /// </summary>
        StartFind,

        /// <summary>
        /// Остановить поиск устройств
        /// </summary>
        StopFind
    }
}

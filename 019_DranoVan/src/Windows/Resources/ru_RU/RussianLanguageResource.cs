/*
 * Supplies the Russian text for the same ILanguageResource members as the English class, with one
 * fixed string per property. LanguageResource returns this class for every culture other than
 * en-US, so it is the default table. Any member added to the interface needs a matching property
 * here and in EnglishLanguageResource, with the same placeholders.
 */
namespace DranoVan.Windows.Resources.ru_RU
{
    class RussianLanguageResource : ILanguageResource
    {
        #region LogMessages

        public string Loging_ConnectedToServerMessage
        {
            get { return "Соединение с сервером {0}."; }
        }

        public string Loging_CanNOT_ConnectedToServerMessage
        {
            get { return "Не удалось подключиться к серверу: {0}."; }
        }

        public string Loging_ConnectedToDefaultServerMessage
        {
            get { return "Debug Mode: Подключение к серверу {0}."; }
        }

        public string Loging_CanNOT_ConnectedToDefaultServerMessage
        {
            get { return "Debug Mode: Не удалось подключиться к серверу: {0}."; }
        }

        /// <summary>
        /// Unlike the English text, this template wraps {0} in single quotes.
        /// </summary>
        public string Loging_RetomTypeParse
        {
            get { return "Получен тип РЕТОМа: '{0}'."; }
        }

        public string Loging_Error_RetomTypeParse
        {
            // The error templates put the unparsed text in single quotes, as the English ones do.
            get { return "ОШИБКА Получения типа прибора: Не удалось разобрать строку: '{0}'."; }
        }

        public string Loging_RetomConnectionTypeParse
        {
            get { return "Тип подключения РЕТОМа: {0}."; }
        }

        public string Loging_Error_RetomConnectionTypeParse
        {
            get { return "ОШИБКА Получения типа соединения: Не удалось разобрать строку: '{0}'."; }
        }

        /// <summary>
        /// As in English, this message and the start, close and load-complete messages that follow
        /// take no arguments.
        /// </summary>
        public string Loging_PipeServerOK
        {
            get { return "Поток журнала перенаправлен на основную программу."; }
        }

        public string Loging_StartApplication
        {
            get { return "Начальная загрузка выполнена: Запуск программы."; }
        }

        public string Loging_CloseApplication
        {
            get { return "Завершение програмы."; }
        }

        public string Loging_ApplicationLoadComplite
        {
            get { return "Загрузка программы закончена."; }
        }

        public string Loging_SetLanguage
        {
            get { return "Локализация '{0}' установлена."; }
        }

        public string Loging_SetTemplate
        {
            get { return "Шаблон '{0}' установлен."; }
        }

        #endregion //Log Messages

        #region Tools Strings

        #region Tools.TextBoxValid class

        public string TextBoxValid_Error_RangeError_Header
        {
            get { return "Ошибка диапазона."; }
        }

        public string TextBoxValid_Error_RangeError_Message
        {
            // Formatted with three arguments: the value, then the lower and upper bounds. The
            // values 5, 0 and 3 give the value 5 followed by [0:3].
            get { return "Значение {0} выходит за пределы диапазона: [{1}:{2}]."; }
        }

        #endregion //Tools.TextBoxValid class

        #endregion //Tools Strings
    }
}

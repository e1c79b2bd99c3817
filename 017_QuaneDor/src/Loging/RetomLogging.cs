/*
 * Keeps a single in-memory XML log whose Item elements carry a timestamp, a numeric level and a
 * message, and forwards each message to the application logger. The static constructor builds the
 * one instance; WriteLine appends under a lock, then announces changes to XML and Doc so listeners
 * can reread them.
 */
using System;
using System.Xml.Linq;
using RetBase.Log;
using RetBase.NotifyPropertyChanged;


namespace QuaneDor.Loging
{
    public class RetomLogging : PropertyChangedBase
    {
        #region Field

        /// <summary>
        /// Кол-во логов отладки
        /// </summary>
        const int _numOfLogFiles = 100;

        static string _tmpFileNfme = string.Empty;
        /// <summary>
        /// Static, but filled by the instance constructor, so it belongs to the single instance
        /// created in the static constructor.
        /// </summary>
        static XDocument _tmpDoc = null;
        private XElement _tmpRootElement;

        private static RetomLogging _retomLogging;
        private static readonly Object _lock = new Object();

#endregion Field
        #region Property

        public XElement XML
        {
            get
            {
                // Returns the Logging root created by the constructor.
                return (_tmpDoc.FirstNode as XElement);
            }
        }

        public XDocument Doc
        {
            get
            {
                return _tmpDoc;
            }
        }

        #endregion Property

        #region Constructor
        /// <summary>
        /// Статический конструктор
        /// </summary>
        static RetomLogging()
        {
            _retomLogging = new RetomLogging();
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        RetomLogging()
        {
            _tmpDoc = new XDocument(new XElement("Logging"));
            if (_tmpDoc != null)
            {
                _tmpRootElement = (_tmpDoc.FirstNode as XElement);
            }
        }
        #endregion

        #region StaticMethod

        public static RetomLogging Log
        {
            get
            {
                return _retomLogging;
            }
        }
        #endregion
        #region Method

        /// <summary>
        /// Запись тестового значения в XML-дерево-лог
        /// </summary>
        /// <param name="message">Тестовое значение для записи в дерево</param>
        /// <param name="warningLevel">Значимость сообщения, 99 - низкая</param>
        public void WriteLine( string message, int warningLevel = 99 )
        {
            // Date uses DateTime.Now.ToString() with the current culture, so the stored text
            // format depends on the machine's settings.
            XElement elem = new XElement("Item",
                       new XAttribute("Date", DateTime.Now.ToString()),
                       new XAttribute("Level", warningLevel.ToString()),
                       new XElement("Message", message));
            lock (_lock)
            {
                _tmpRootElement.Add(elem);
            }
#pragma warning disable 4014
            RaisePropertyChanged("XML");
#pragma warning restore 4014
#pragma warning disable 4014
            RaisePropertyChanged("Doc");
#pragma warning restore 4014
            // The int level is cast straight to Logging.LogLevelEnum; the default 99 passes
            // through as that number whether or not the enum names it.
            Logging.LogWriteLine(message, (Logging.LogLevelEnum)warningLevel);
        }

        /// <summary>
        /// Запись значения с уровнем значимости журнала приложения
        /// </summary>
        public void WriteLine(string message, Logging.LogLevelEnum level)
        {
            // Goes through the int overload, so the XML Level attribute holds the enum's numeric
            // value, not its name.
            WriteLine(message, (int)level);
        }
        #endregion Method
    }
}

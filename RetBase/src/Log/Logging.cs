using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml.Linq;

namespace RetBase.Log
{
    /// <summary>
    /// Журнал приложения: пишет сообщения в файл, хранит последние сообщения (строка состояния)
    /// и сообщает о каждом новом сообщении событием LogEvent.
    /// </summary>
    public static class Logging
    {
        /// <summary>
        /// Значимость сообщения: чем больше число, тем ниже значимость (99 - низкая).
        /// </summary>
        public enum LogLevelEnum
        {
            Fatal = 0,
            Error = 1,
            Warning = 2,
            Important = 3,
            KeyStep = 4,
            Main = 5,
            Message = 6,
            Info = 7,
            Simple = 8,
            Detaled = 9,
            Debug = 10,
        }

        /// <summary>
        /// Сколько последних сообщений хранится в MessagesList
        /// </summary>
        const int _maxMessages = 100;

        static readonly object _lock = new object();
        static readonly List<LogMessageItem> _messages = new List<LogMessageItem>();
        static string _logFileName;

        /// <summary>
        /// Событие о новом сообщении журнала
        /// </summary>
        public static event EventHandler<LoggingEvent> LogEvent;

        /// <summary>
        /// Папка общих настроек приложения (в ней лежит Settings.xml)
        /// </summary>
        public static string AppGlobalSettingsPath { get; set; }

        /// <summary>
        /// Файл журнала. По умолчанию Log\&lt;имя программы&gt;.log рядом с программой.
        /// </summary>
        public static string LogFileName
        {
            get
            {
                if (String.IsNullOrEmpty(_logFileName))
                {
                    Assembly entry = Assembly.GetEntryAssembly();
                    string name = entry != null ? entry.GetName().Name : "RetBase";
                    _logFileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", name + ".log");
                }
                return _logFileName;
            }
            set { _logFileName = value; }
        }

        /// <summary>
        /// Последние сообщения журнала (копия)
        /// </summary>
        public static List<LogMessageItem> MessagesList
        {
            get
            {
                lock (_lock)
                    return new List<LogMessageItem>(_messages);
            }
        }

        public static void LogWriteLine(string message, LogLevelEnum level = LogLevelEnum.Message)
        {
            LogWriteLine(new LogMessageItem(level, null, message));
        }

        public static void LogWriteLine<T>(string message, LogLevelEnum level = LogLevelEnum.Message)
        {
            LogWriteLine(new LogMessageItem(level, typeof(T).Name, message));
        }

        /// <summary>
        /// Запись сообщения, пришедшего в виде XML (LogMessageItem.ToXElement)
        /// </summary>
        public static void LogWriteLine(XElement message)
        {
            if (message == null)
                return;
            LogWriteLine(LogMessageItem.FromXElement(message));
        }

        public static void LogWriteLine(LogMessageItem item)
        {
            if (item == null)
                return;
            lock (_lock)
            {
                _messages.Add(item);
                while (_messages.Count > _maxMessages)
                    _messages.RemoveAt(0);
                try
                {
                    string file = LogFileName;
                    string dir = Path.GetDirectoryName(file);
                    if (!String.IsNullOrEmpty(dir))
                        Directory.CreateDirectory(dir);
                    File.AppendAllText(file, item.ToString() + Environment.NewLine, Encoding.UTF8);
                }
                catch (Exception)
                {
                    // журнал не должен ронять программу
                }
            }
            EventHandler<LoggingEvent> handler = LogEvent;
            if (handler != null)
                handler(null, new LoggingEvent(item));
        }

        public static void LogWriteException(this Exception ex)
        {
            if (ex == null)
                return;
            LogWriteLine(new LogMessageItem(LogLevelEnum.Error, null, ex.ToString()));
        }

        public static void LogWriteException<T>(Exception ex)
        {
            if (ex == null)
                return;
            LogWriteLine(new LogMessageItem(LogLevelEnum.Error, typeof(T).Name, ex.ToString()));
        }

        /// <summary>
        /// Необработанная ошибка приложения: записывается в журнал как фатальная
        /// </summary>
        public static void MailMessageException(object sender, Exception ex)
        {
            if (ex == null)
                return;
            LogWriteLine(new LogMessageItem(LogLevelEnum.Fatal, sender != null ? sender.GetType().Name : null, ex.ToString()));
        }
    }
}

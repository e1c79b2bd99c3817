using System;
using System.Globalization;
using System.Xml.Linq;

namespace RetBase.Log
{
    /// <summary>
    /// Одно сообщение журнала
    /// </summary>
    public class LogMessageItem
    {
        public LogMessageItem()
        {
            Date = DateTime.Now;
        }

        public LogMessageItem(Logging.LogLevelEnum level, string source, string message)
            : this()
        {
            Level = level;
            Source = source;
            Message = message;
        }

        public DateTime Date { get; set; }

        public Logging.LogLevelEnum Level { get; set; }

        /// <summary>
        /// Класс, от имени которого записано сообщение (может быть null)
        /// </summary>
        public string Source { get; set; }

        public string Message { get; set; }

        public XElement ToXElement()
        {
            return new XElement("LogMessageItem",
                new XAttribute("Date", Date.ToString("o", CultureInfo.InvariantCulture)),
                new XAttribute("Level", Level.ToString()),
                Source != null ? new XAttribute("Source", Source) : null,
                new XCData(Message ?? String.Empty));
        }

        public static LogMessageItem FromXElement(XElement element)
        {
            LogMessageItem item = new LogMessageItem();
            XAttribute atr = element.Attribute("Date");
            DateTime date;
            if (atr != null && DateTime.TryParse(atr.Value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out date))
                item.Date = date;
            atr = element.Attribute("Level");
            Logging.LogLevelEnum level;
            if (atr != null && Enum.TryParse(atr.Value, out level))
                item.Level = level;
            atr = element.Attribute("Source");
            if (atr != null)
                item.Source = atr.Value;
            item.Message = element.Value;
            return item;
        }

        public override string ToString()
        {
            return String.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}{3}", Date, Level,
                String.IsNullOrEmpty(Source) ? String.Empty : Source + ": ", Message);
        }
    }
}

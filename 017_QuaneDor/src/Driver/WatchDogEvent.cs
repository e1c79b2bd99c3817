/*
 * Records which driver command triggered a watchdog event and a time span, and converts that pair
 * to text, back from text, and to an XML element. ToString produces the form "Command=X;Time=Y",
 * and DeserializeString reads the same semicolon-separated key=value form, so the two round-trip.
 * A missing Command segment leaves NOP and a missing Time segment leaves a zero span, so partial
 * text still yields an event.
 */
using System.Xml.Linq;
using QuaneDor.Server;
using System;

namespace QuaneDor.Driver
{
    /// <summary>
    /// Класс события сторожевого таймера
    /// </summary>
    public class WatchDogEvent
    {
        #region Свойства
        private DriverCommandsEnum _command;

        /// <summary>
        /// Команда драйвера, вызвавшая событие
        /// </summary>
        public DriverCommandsEnum Command { get { return _command; } }

        private TimeSpan _time;
        
        /// <summary>
        /// Время в течении которого драйвер не подавал признаков жизни
        /// </summary>
        public TimeSpan Time { get { return _time; } }
        #endregion

        #region Конструкторы
        /// <summary>
        /// Создание нового экземпляра события
        /// </summary>
        /// <param name="command">Команда драйвера</param>
        internal WatchDogEvent(DriverCommandsEnum command)
        {
            _command = command;
            // A zero span, for when only the command is known.
            _time = new TimeSpan();
        }
        internal WatchDogEvent(DriverCommandsEnum command, TimeSpan time)
        {
            _command = command;
            _time = time;
        }
        #endregion

        #region Методы
        public string ToString()
        {
            return string.Format("Command={0};Time={1}", _command.ToString(), _time.ToString());
        }
        /// <summary>
        /// Десериализация из строки
        /// </summary>
        /// <param name="str">Строка</param>
        /// <returns>Новый экземпляр</returns>
        public static WatchDogEvent DeserializeString(string str)
        {
            // Null or empty input yields null rather than an event.
            if (String.IsNullOrEmpty(str))
                return null;
            // ------------------------------------------
            DriverCommandsEnum command = DriverCommandsEnum.NOP; // По умолчанию
            TimeSpan time = new TimeSpan();
            // ------------------------------------------
            // Перебор строк
            string[] list = str.Split(';');
            // Each segment is matched by prefix; unknown segments are ignored and a later
            // duplicate overwrites an earlier one. Example: "Command=NOP;Time=00:00:05" gives NOP
            // and five seconds.
            foreach (string item in list)
            {
                // If the text after the prefix does not parse, TryParse sets command to the enum's
                // default value.
                if (item.StartsWith("Command="))
		                Enum.TryParse(item.Replace("Command=",""), out command);
                if (item.StartsWith("Time="))
                {
                    // A failed parse sets time to zero.
                    TimeSpan.TryParse(item.Replace("Time=", ""), out time);
                }
                // ----------------------------------
                // Конец перебора строк
            }
            return new WatchDogEvent(command, time);
        }

        public XElement ToXelement()
        {
            // Uses the same text forms as ToString, but as Command and Time child elements of a
            // WatchDogEvent element.
            XElement xroot = new XElement("WatchDogEvent",new XElement("Command",_command.ToString()),
                new XElement("Time",_time.ToString()));
            return xroot;
        }
        public void FromXElement(XElement root)
        {
            
        }
        #endregion

    }
}

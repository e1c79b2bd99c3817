using System.Globalization;
using System.Xml.Linq;
using QuaneDor.Info;
namespace QuaneDor.Driver
{
    /// <summary>
    /// Класс обработки события запуска/остановки процесса Рэтом
    /// </summary>
    public class RetomStartStopEventArgs : DigitalInputEventArg
    {
        #region Field

        #endregion Field
        #region Property

        /// <summary>
        /// Текущее космическое время Рэтома
        /// </summary>
        public double Time { get; private set; }

        /// <summary>
        /// Флаг запущен/остановлен
        /// </summary>
        public bool IsStarted { get; private set; }

        #endregion Property
        #region Constructor
        #endregion
        /// <summary>
        /// The base takes 0 as its first value; contact state travels unchanged into the base.
        /// </summary>
        public RetomStartStopEventArgs(double time, bool isStarted, ulong stateInContacts)
            : base(0, stateInContacts)
        {
            Time = time;
            IsStarted = isStarted;
        }

        #region XLMLoader
        public override XElement ToXElement()
        {
            // Base attributes are written first and these are appended. FromXElement reads them
            // back in the same two parts.
            XElement elem = base.ToXElement();

            elem.Add(new XAttribute("Time", Time.ToString("R", CultureInfo.InvariantCulture)),
                     new XAttribute("IsStarted", IsStarted.ToString())
                     );

            return elem;
        }

        public override void FromXElement(XElement elem)
        {
            base.FromXElement(elem);

            XAttribute attr;
            double time;
            bool b;

            attr = elem.Attribute("Time");
            if (attr != null)
            {
                // Time is written with the invariant culture; older files written with the current
                // culture are still read under a matching culture. A failed parse keeps the
                // previous Time.
                if (double.TryParse(attr.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out time)
                    || double.TryParse(attr.Value, NumberStyles.Float, CultureInfo.CurrentCulture, out time))
                { Time = time; }
            }

            attr = elem.Attribute("IsStarted");
            if (attr != null)
            {
                // bool.ToString gives "True"/"False", which TryParse accepts. A missing or invalid
                // attribute leaves IsStarted unchanged.
                if (bool.TryParse(attr.Value, out b))
                { IsStarted = b; }
            }
        }
        #endregion
    }
}

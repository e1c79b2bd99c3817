/*
 * Holds one channel of fault parameters (channel type, fault type, amplitude and angle) and
 * converts them to and from a "FaultIU" element. Amp and Angle are written with the invariant
 * culture and read invariant-first with a current-culture fallback. A missing or unparsable
 * attribute loads as 0.
 */
using QuaneDor.Sequencer.Core;
using System;
using System.Globalization;
using System.Xml.Linq;

namespace QuaneDor.Sequencer.Model
{
    public class FaultIU
    {
        #region Констркуторы и вспомогательные функции

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public FaultIU()
        {
            SetDefaultValues();
        }

        /// <summary>
        /// Конструктор с параметрами типа Ut/Types и Ut/No
        /// </summary>
        /// <param name="type"></param>
        /// <param name="chanType"></param>
        public FaultIU(int type, int chanType,double amp, double angle)
        {
            // Argument order is fault type, channel type, amplitude, angle; for example (0, 1, 0,
            // 0) builds a channel-type-1 entry with zero amplitude and angle.
            ChannelType = chanType;
            Type = type;
            Amp = amp;
            Angle = angle;
        }


        /// <summary>
        /// Конструктор копирования
        /// </summary>
        /// <param name="val"></param>
        public FaultIU(FaultIU val)
        {
            // All four fields are value types, so the copy is fully independent of the source.
            Type = val.Type;
            ChannelType = val.ChannelType;
            Amp = val.Amp;
            Angle = val.Angle;
        }

        /// <summary>
        /// Конструктор по XElement
        /// </summary>
        /// <param name="el"></param>
        public FaultIU(XElement el) : this()
        {
            // Starts from all-zero defaults; if the element is null or not named FaultIU the
            // loader returns false and those zeros stay.
            LoadFromXElement(el);
        }


        #endregion

        #region Базовые свойства
        /// <summary>
        /// Тип канала. Ток или напряжение
        /// </summary>
        public int ChannelType { get; set; }

        /// <summary>
        /// Тип КЗ
        /// </summary>
        public int Type { get; set; }

        public double Amp { get; set; }

        public double Angle { get; set; }
        #endregion

        #region Служебные функции
        /// <summary>
        /// Функция сброса всех значений на значения по умолчанию
        /// </summary>
        void SetDefaultValues()
        {
            ChannelType = 0;
            Type = 0;
            Amp = Angle = 0;
        }
        #endregion

        #region Конвертация к/из XElement

        /// <summary>
        /// Конвертация в XElement для сохранения в XML
        /// </summary>
        public XElement GetXElement
        {
            get
            {
                try
                {
                    // Amp and Angle use the invariant culture, so 0.5 is written as "0.5" whatever
                    // the machine's decimal separator is.
                    XElement el = new XElement("FaultIU", new XAttribute("ChannelType", ChannelType.ToString()),
                                                          new XAttribute("Type", Type.ToString()),
                                                          new XAttribute("Amp", Amp.ToString(CultureInfo.InvariantCulture)),
                                                          new XAttribute("Angle", Angle.ToString(CultureInfo.InvariantCulture)));
                    return el;
                }
                catch (Exception ex)
                {
                }
                return null;
            }
        }

        /// <summary>
        /// Функция загрузки из XElement
        /// </summary>
        /// <param name="el"></param>
        /// <returns></returns>
        public bool LoadFromXElement(XElement el)
        {
            // Rejects null or foreign elements without touching the current values, whereas Fault
            // resets itself in that case.
            if (el == null || el.Name != "FaultIU")
                return false;

            try
            {
                int Tint;
                double Tdouble;
                XAttribute attr = el.Attribute("ChannelType");
                // A missing or non-integer attribute gives 0, so an unreadable entry ends up with
                // ChannelType 0.
                ChannelType = attr != null && Int32.TryParse(attr.Value, out Tint) ? Tint : 0;
                attr = el.Attribute("Type");
                Type = attr != null && Int32.TryParse(attr.Value, out Tint) ? Tint : 0;
                attr = el.Attribute("Amp");
                // The invariant parse is tried first and the current culture second. For example
                // "0,5" fails the invariant parse but gives 0.5 under a culture whose decimal
                // separator is a comma; if both parses fail the value is 0.
                Amp = attr != null && (Double.TryParse(attr.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out Tdouble) || Double.TryParse(attr.Value, out Tdouble)) ? Tdouble : 0;
                attr = el.Attribute("Angle");
                Angle = attr != null && (Double.TryParse(attr.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out Tdouble) || Double.TryParse(attr.Value, out Tdouble)) ? Tdouble : 0;
                return true;
            }
            catch (Exception ex)
            {
                // Returns false after any exception; fields already assigned keep their new
                // values.
                return false;
            }
        }
        #endregion
    }
}

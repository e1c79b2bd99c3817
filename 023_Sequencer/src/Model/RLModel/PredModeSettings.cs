using System;
using System.Linq;
using System.Numerics;
using System.Xml.Linq;
using System.Globalization;
using Sequencer.Core;

namespace Sequencer.Model.RLModel
{
    /// <summary>
    /// Хранилище настроек режима ЛЭП, работающей под напряжением
    /// </summary>
    public class PredModeSettings
    {
        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public PredModeSettings()
        {
            // Sets all four values, so a fresh object can be compared or saved at once.
            SetDefaultValues();
        }

        /// <summary>
        /// Конструктор копирования
        /// </summary>
        /// <param name="val">Объект, передающий свои параметры</param>
        public PredModeSettings(PredModeSettings val)
        {
            // All members are doubles, so copying the fields gives an independent object. val must
            // not be null.
            Freq = val.Freq;
            Up = val.Up;
            Ip = val.Ip;
            Fip = val.Fip;           
        }
        /// <summary>
        /// Base Frequency, Hz
        /// </summary>
        public double Freq { get; set; }
        /// <summary>
        /// Prefault V1, V2, V0
        /// </summary>
        public double Up { get; set; }
        /// <summary>
        /// Prefault I1, I2, I0
        /// </summary>
        public double Ip { get; set; }
        /// <summary>
        /// Prefault current angle, rad
        /// </summary>
        public double Fip { get; set; }

        /// <summary>
        /// Проверка идентичности параметров
        /// </summary>
        /// <param name="obj">Объект для проверки</param>
        /// <returns>Результат проверки (1 - параметры идентичны)</returns>
        public override bool Equals(object obj)
        {
            // Each value compares with an absolute tolerance of 1e-10. For example, frequencies of
            // 50.0 and 50.00000000001 count as equal.
            if (obj == null) return false;
            if (!(obj is PredModeSettings)) return false;

            if (Math.Abs(((PredModeSettings)obj).Freq - Freq) > Math.Abs(1e-10)) return false;
            if (Math.Abs(((PredModeSettings)obj).Up - Up) > Math.Abs(1e-10)) return false;
            if (Math.Abs(((PredModeSettings)obj).Ip - Ip) > Math.Abs(1e-10)) return false;
            if (Math.Abs(((PredModeSettings)obj).Fip - Fip) > Math.Abs(1e-10)) return false;
            
            return true; //параметры идентичны
        }

        /// <summary>
        /// Переопределение, необходимое для записи в коллекцию
        /// </summary>
        /// <returns>Возвращаемый результат</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Переопределение оператора ==
        /// </summary>
        /// <param name="val1">Объект для сравнения 1</param>
        /// <param name="val2">Объект для сравнения 2</param>
        /// <returns>Результат проверки (1 - параметры идентичны)</returns>
        public static bool operator ==(PredModeSettings val1, PredModeSettings val2)
        {
            // ReferenceEquals keeps this operator from calling itself. Two nulls, or one shared
            // instance, are equal.
            if ((object.ReferenceEquals(val1, null) && object.ReferenceEquals(val2, null)) || object.ReferenceEquals(val1, val2)) return true; //ссылаются на один объект
            if (object.ReferenceEquals(val1, null)) return false; //первый объект пустой
            return val1.Equals(val2);
        }

        /// <summary>
        /// Переопределение оператора !=
        /// </summary>
        /// <param name="val1">Объект для сравнения 1</param>
        /// <param name="val2">Объект для сравнения 2</param>
        /// <returns>Результат проверки (1 - параметры НЕ идентичны)</returns>
        public static bool operator !=(PredModeSettings val1, PredModeSettings val2)
        {
            // Two nulls are not different; a null only on the left is.
            if (object.ReferenceEquals(val1, null) && object.ReferenceEquals(val2, null)) return false; //объекты пустые
            if (object.ReferenceEquals(val1, null)) return true; //первый объект пустой
            return !val1.Equals(val2);
        }

        /// <summary>
        /// Установка значений по умолчанию
        /// </summary>
        private void SetDefaultValues()
        {
            Freq = 50.0; //Гц
            // 100 is a line value, and dividing by Constants.cstSqrt3 stores it as a phase value.
            Up = 100.0 / Constants.cstSqrt3; //линейное в фазное 
            Ip = 1.0;
            Fip = Account.GtoR(75.0);
        }

        /// <summary>
        /// Получение XElement
        /// </summary>
        public XElement GetXElement
        {
            get
            {
                try
                {
                    // The element is named "NetSettings", not after the class.
                    // Settings.LoadFromXElement looks it up by that name, so both must change
                    // together.
                    XElement xNS = new XElement("NetSettings",
                            new XAttribute("Freq", Freq.ToString(CultureInfo.InvariantCulture)),
                            new XAttribute("Up", Up.ToString(CultureInfo.InvariantCulture)),
                            new XAttribute("Ip", Ip.ToString(CultureInfo.InvariantCulture)),
                            new XAttribute("Fip", Fip.ToString(CultureInfo.InvariantCulture))
                        );
                    return xNS;
                }
                catch (Exception ex)
                {
                    RetBase.Log.Logging.LogWriteException(ex);                   
                    return null;
                }
            }
        }

        /// <summary>
        /// Загрузка с XElement
        /// </summary>
        public bool LoadFromXElement(XElement el)
        {            
            try
            {
                // Null or misnamed input resets all values and returns false.
                if (el == null || el.Name != "NetSettings")
                {
                    SetDefaultValues();    
                    return false;
                }
                XAttribute _attr;
                double d_tmp;
                
                _attr = el.Attribute("Freq");
                Freq = ((_attr != null) && (double.TryParse(_attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out d_tmp))) ? d_tmp : 50.0;

                _attr = el.Attribute("Up");
                // A missing or unparsable Up falls back to 100.0.
                Up = ((_attr != null) && (double.TryParse(_attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out d_tmp))) ? d_tmp : 100.0;

                _attr = el.Attribute("Ip");
                // A missing or unparsable Ip falls back to 5.0.
                Ip = ((_attr != null) && (double.TryParse(_attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out d_tmp))) ? d_tmp : 5.0;

                _attr = el.Attribute("Fip");
                // Fallback is 75° in radians, about 1.309.
                Fip = ((_attr != null) && (double.TryParse(_attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out d_tmp))) ? d_tmp : 75.0 / 180 * Math.PI; //75 градусов
                
                return true;
            }
            catch (Exception ex)
            {
                RetBase.Log.Logging.LogWriteException(ex);
                // After an exception, values read so far are discarded and all four are reset.
                SetDefaultValues();               
                return false;
            }                        
        }
    }
}

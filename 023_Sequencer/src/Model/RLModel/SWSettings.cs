using System;
using System.Linq;
using System.Xml.Linq;
using System.Globalization;
using RetBase.Log;

namespace Sequencer.Model.RLModel
{
    /// <summary>
    /// Хранилище настроек алгоритма противотока мощности
    /// </summary>
    public class SWSettings
    {
        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public SWSettings()
        {
            // Gives every value a default, so a fresh object can be compared or saved at once.
            SetDefaultValues();
        }

        /// <summary>
        /// Конструктор копирования
        /// </summary>
        /// <param name="val">Объект для копирования</param>
        public SWSettings(SWSettings val)
        {
            // All members are doubles, so copying the fields gives an independent object. val must
            // not be null.
            T = val.T;
            MaxE1E2Angle = val.MaxE1E2Angle;
            Tau1 = val.Tau1;
            Tau2 = val.Tau2;           
        }        

        /// <summary>
        /// Период скользящего окна алгоритма противотока
        /// </summary>
        public double T { get; set; }

        /// <summary>
        /// Максимально возможный угол между токами нагрузок
        /// </summary>
        public double MaxE1E2Angle { get; set; }

        /// <summary>
        /// Постоянная времени определения предаварийного режима
        /// </summary>
        public double Tau1 { get; set; }
       
        /// <summary>
        /// Постоянная времени завершения противотока
        /// </summary>
        public double Tau2 { get; set; }

        /// <summary>
        /// Проверка идентичности параметров
        /// </summary>
        /// <param name="obj">Объект для проверки</param>
        /// <returns>Результат проверки (1 - параметры идентичны)</returns>
        public override bool Equals(object obj)
        {
            // Each value compares with an absolute tolerance of 1e-10. For example, T values of
            // 0.5 and 0.50000000001 count as equal.
            if (obj == null) return false;
            if (!(obj is SWSettings)) return false;
            if (Math.Abs(((SWSettings)obj).T - T) > Math.Abs(1e-10)) return false;
            if (Math.Abs(((SWSettings)obj).MaxE1E2Angle - MaxE1E2Angle) > Math.Abs(1e-10)) return false;
            if (Math.Abs(((SWSettings)obj).Tau1 - Tau1) > Math.Abs(1e-10)) return false;
            if (Math.Abs(((SWSettings)obj).Tau2 - Tau2) > Math.Abs(1e-10)) return false;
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
        public static bool operator ==(SWSettings val1, SWSettings val2)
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
        public static bool operator !=(SWSettings val1, SWSettings val2)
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
            T = 0.5; //сек
            // The value is in radians: 90° gives π/2, about 1.5708.
            MaxE1E2Angle = 90.0 / 180.0 * Math.PI; //градусов            
            Tau1 = 1.0; //сек
            Tau2 = 5.0; //сек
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
                    // FaultSettings.LoadFromXElement finds this element by the name "SWSettings",
                    // so both names must change together.
                    XElement xSW = new XElement("SWSettings",
                            new XAttribute("T", T.ToString(CultureInfo.InvariantCulture)),
                            new XAttribute("MaxE1E2Angle", MaxE1E2Angle.ToString(CultureInfo.InvariantCulture)),
                            new XAttribute("Tau1", Tau1.ToString(CultureInfo.InvariantCulture)),
                            new XAttribute("Tau2", Tau2.ToString(CultureInfo.InvariantCulture))
                        );
                    return xSW;
                }
                catch (Exception ex)
                {
                    Logging.LogWriteException(ex);                   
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
                if (el == null || el.Name != "SWSettings")
                {
                    SetDefaultValues();
                    return false;
                }
                XAttribute _attr;
                double d_tmp;

                _attr = el.Attribute("T");
                // Each attribute falls back on its own when missing or unparsable: T to 1.0, Tau1
                // to 0.0, Tau2 to 10.0.
                T = ((_attr != null) && (double.TryParse(_attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out d_tmp))) ? d_tmp : 1.0;

                _attr = el.Attribute("MaxE1E2Angle");
                // Fallback is the same 90° in radians.
                MaxE1E2Angle = ((_attr != null) && (double.TryParse(_attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out d_tmp))) ? d_tmp : 90.0 / 180.0 * Math.PI;

                _attr = el.Attribute("Tau1");
                Tau1 = ((_attr != null) && (double.TryParse(_attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out d_tmp))) ? d_tmp : 0.0;
                
                _attr = el.Attribute("Tau2");
                Tau2 = ((_attr != null) && (double.TryParse(_attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out d_tmp))) ? d_tmp : 10.0;                
   
                return true;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                // After an exception, values read so far are discarded and all four are reset.
                SetDefaultValues();                
                return false;
            }                        
        }
    }

}

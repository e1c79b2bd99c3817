using System;
using System.Linq;
using System.Numerics;
using System.Xml.Linq;
using System.Globalization;
using RetBase.Log;

namespace Sequencer.Model.RLModel
{
    /// <summary>
    /// Хранилище настроек PAKE 2.1
    /// </summary>
    public class TSettings
    {
        /// <summary>
        /// Конструктор без параметров
        /// </summary>
        public TSettings()
        {            
            // Sets TPred to 0.0 and TSC to 0.2.
            SetDefaultValues();
        }        

        /// <summary>
        /// Конструктор-копия
        /// </summary>
        /// <param name="val">Объект-аналог для копирования</param>
        public TSettings(TSettings val)
        {            
            // Both members are doubles, so copying the fields gives an independent object. val
            // must not be null.
            TPred = val.TPred;
            TSC = val.TSC;           
        }

        /// <summary>
        /// Период первоначальной границы
        /// </summary>
        public double TPred { get; set; }       

        /// <summary>
        /// Период фиксирования
        /// </summary>
        public double TSC { get; set; }
        
        /// <summary>
        /// Получение XElement
        /// </summary>
        public XElement GetXElement
        {
            get 
            {
                try
                {
                    // Settings.LoadFromXElement finds this element by the name "TSettings", so
                    // both names must change together.
                    XElement xFS = new XElement("TSettings",
                            new XAttribute("TPred", TPred.ToString(CultureInfo.InvariantCulture)),
                            new XAttribute("TSC", TSC.ToString(CultureInfo.InvariantCulture))
                        );                    
                    return xFS;
                }
                catch (Exception ex)
                {
                    Logging.LogWriteException(ex);
                    return null;
                }
            }
        }

        /// <summary>
        /// Проверка идентичности параметров
        /// </summary>
        /// <param name="obj">Объект для проверки</param>
        /// <returns>Результат проверки (1 - параметры идентичны)</returns>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (!(obj is TSettings)) return false;
            // Both values compare with an absolute tolerance of 1e-10. For example, TSC values of
            // 0.2 and 0.20000000001 count as equal.
            if (Math.Abs(((TSettings)obj).TPred - TPred) > Math.Abs(1e-10)) return false;
            if (Math.Abs(((TSettings)obj).TSC - TSC) > Math.Abs(1e-10)) return false;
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
        public static bool operator ==(TSettings val1, TSettings val2)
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
        public static bool operator !=(TSettings val1, TSettings val2)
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
            TPred = 0.0;       
            TSC = 0.2;           
        }               

        /// <summary>
        /// Загрузка с XElement
        /// </summary>
        public bool LoadFromXElement(XElement el)
        {            
            try
            {
                // Null or misnamed input resets both values and returns false.
                if (el == null || el.Name != "TSettings")
                {
                    SetDefaultValues();
                    return false;
                }
                XAttribute _attr;
                double d_tmp;

                _attr = el.Attribute("TPred");
                // A missing or unparsable TPred falls back to 0.1.
                TPred = ((_attr != null) && (double.TryParse(_attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out d_tmp))) ? d_tmp : 0.1;

                _attr = el.Attribute("TSC");
                // A missing or unparsable TSC falls back to 0.2.
                TSC = ((_attr != null) && (double.TryParse(_attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out d_tmp))) ? d_tmp : 0.2;

                return true;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                // After an exception, values read so far are discarded and both are reset.
                SetDefaultValues();                
                return false;
            }            
        }        
    }
}

using System;
using System.Numerics;
using System.Xml.Linq;

namespace Sequencer.Model.RLModel
{
    /// <summary>
    /// Хранилище настроек PAKE 2.1
    /// </summary>
    public class Settings
    {
        /// <summary>
        /// Конструктор без параметров
        /// </summary>
        public Settings()
        {           
            // Creates all four child objects. LoadFromXElement and GetXElement call into them
            // without null checks.
            SetDefaultValues();
        }      

        /// <summary>
        /// Конструктор-копия
        /// </summary>
        /// <param name="val">Объект-аналог для копирования</param>
        public Settings(Settings val)
        {
            // Each child goes through its own copy constructor, so the new object shares no child
            // instance with val. val and its children must not be null.
            Model = val.Model;
            NetSets = new PredModeSettings(val.NetSets);
            FtSets = new FaultSettings(val.FtSets);
            ZSets = new ZSettings(val.ZSets);
            TSets = new TSettings(val.TSets);
        }

        /// <summary>
        /// Идентификатор модели (0 - ...)
        /// </summary>
        public byte Model { get; set; }

        /// <summary>
        /// Класс настроек линии
        /// </summary>
        public PredModeSettings NetSets { get; set; } 

        /// <summary>
        /// Класс настроек КЗ
        /// </summary>
        public FaultSettings FtSets { get; set; }

        /// <summary>
        /// Класс настроек моделей защит
        /// </summary>
        public ZSettings ZSets { get; set; }
        
        /// <summary>
        /// Класс настроек периодов
        /// </summary>
        public TSettings TSets { get; set; }

            


        /// <summary>
        /// Получение XElement
        /// </summary>
        public XElement GetXElement
        {
            get 
            {
                try
                {
                    // A child whose GetXElement failed returns null, and LINQ to XML drops it. The
                    // saved element then lacks that child, and a later load gives that child its
                    // defaults. Model is written as a decimal number under the name "ModelType".
                    XElement xFS = new XElement("Settings",
                            new XAttribute("ModelType", Model),                            
                            NetSets.GetXElement,
                            FtSets.GetXElement,  
                            ZSets.GetXElement,
                            TSets.GetXElement
                        );                    
                    return xFS;
                }
                catch (Exception ex)
                {
                    RetBase.Log.Logging.LogWriteException(ex);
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
            if (!(obj is Settings)) return false;
            if (((Settings)obj).Model != Model) return false;
            // These != calls use the children's overloads, so children compare by value with their
            // own tolerances, and two null children count as equal.
            if (((Settings)obj).NetSets != NetSets) return false;
            if (((Settings)obj).FtSets != FtSets) return false;
            if (((Settings)obj).ZSets != ZSets) return false;            
            if (((Settings)obj).TSets != TSets) return false;            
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
        public static bool operator ==(Settings val1, Settings val2)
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
        public static bool operator !=(Settings val1, Settings val2)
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
            Model = 0;           
            // New child instances replace the old ones, so child references taken earlier stop
            // tracking this object.
            NetSets = new PredModeSettings();
            FtSets = new FaultSettings();
            ZSets = new ZSettings();
            TSets = new TSettings();            
        }               

        /// <summary>
        /// Загрузка с XElement
        /// </summary>
        public bool LoadFromXElement(XElement el)
        {            
            try
            {
                // Null or misnamed input replaces all children with fresh defaults and returns
                // false.
                if (el == null || el.Name != "Settings")
                {
                    SetDefaultValues();
                    return false;
                }
                XAttribute _attr;
                byte b_tmp;

                _attr = el.Attribute("ModelType");
                // The attribute is named "ModelType". A missing value, non-numeric text, or a
                // value outside 0–255 gives 0.
                Model = ((_attr != null) && (byte.TryParse(_attr.Value, out b_tmp))) ? b_tmp : (byte)0;
                // Children load into the existing instances, and their results are ignored. A
                // missing child element resets only that child, and this method still returns
                // true.
                NetSets.LoadFromXElement(el.Element("NetSettings"));
                FtSets.LoadFromXElement(el.Element("FaultSettings"));
                ZSets.LoadFromXElement(el.Element("ZSettings"));
                TSets.LoadFromXElement(el.Element("TSettings"));            
                return true;
            }
            catch (Exception ex)
            {
                RetBase.Log.Logging.LogWriteException(ex);
                // After an exception, all children are replaced, and anything already loaded is
                // discarded.
                SetDefaultValues();                
                return false;
            }            
        }

    }
}

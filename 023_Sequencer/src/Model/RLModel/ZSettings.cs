using System;
using System.Numerics;
using System.Xml.Linq;
using RetBase.Log;

namespace Sequencer.Model.RLModel
{
    /// <summary>
    /// Хранилище настроек PAKE 2.1
    /// </summary>
    public class ZSettings
    {
        /// <summary>
        /// Конструктор без параметров
        /// </summary>
        public ZSettings()
        {            
            // Creates all four Z_Factor instances. GetXElement and LoadFromXElement call into them
            // without null checks.
            SetDefaultValues();
        }

        /// <summary>
        /// Конструктор-копия
        /// </summary>
        /// <param name="val">Объект-аналог для копирования</param>
        public ZSettings(ZSettings val)
        {
            // Each member goes through the Z_Factor copy constructor, so no instance is shared
            // with val. val and its members must not be null.
            Zs = new Z_Factor(val.Zs);
            Zl = new Z_Factor(val.Zl);
            Zq = new Z_Factor(val.Zq);
            Zf = new Z_Factor(val.Zf);           
        }

        public Z_Factor Zs { get; set; }
        public Z_Factor Zl { get; set; }
        public Z_Factor Zq { get; set; }
        public Z_Factor Zf { get; set; }

        /// <summary>
        /// Проверка идентичности параметров
        /// </summary>
        /// <param name="obj">Объект для проверки</param>
        /// <returns>Результат проверки (1 - параметры идентичны)</returns>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (!(obj is ZSettings)) return false;
            // Each member is compared with the Z_Factor != operator.
            if (((ZSettings)obj).Zs != Zs) return false;
            if (((ZSettings)obj).Zl != Zl) return false;
            if (((ZSettings)obj).Zq != Zq) return false;
            if (((ZSettings)obj).Zf != Zf) return false;
            return true;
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
        public static bool operator ==(ZSettings val1, ZSettings val2)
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
        public static bool operator !=(ZSettings val1, ZSettings val2)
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
            // Only Z is set; other Z_Factor members keep whatever its constructor gives. Zs =
            // 10∠80° ≈ 1.736 + j9.848. Zl = 20∠75° ≈ 5.176 + j19.319. Zq = 10∠70° ≈ 3.420 +
            // j9.397. Zf = 10∠30° ≈ 8.660 + j5.000.
            Zs = new Z_Factor()
            {
                Z = Complex.FromPolarCoordinates(10.0, 80.0 / 180 * Math.PI),
            };
            Zl = new Z_Factor()
            {
                Z = Complex.FromPolarCoordinates(20.0, 75.0 / 180 * Math.PI),
            };
            Zq = new Z_Factor()
            {
                Z = Complex.FromPolarCoordinates(10.0, 70.0 / 180 * Math.PI),
            };
            Zf = new Z_Factor()
            {
                Z = Complex.FromPolarCoordinates(10.0, 30.0 / 180 * Math.PI),
            };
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
                    // The names passed here must match the element names read in LoadFromXElement.
                    XElement xZ = new XElement("ZSettings",
                            Zs.GetXElement("Zs"),
                            Zl.GetXElement("Zl"),
                            Zq.GetXElement("Zq"),
                            Zf.GetXElement("Zf")                        
                        );
                    return xZ;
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
                // Null or misnamed input replaces all four members with defaults and returns
                // false.
                if (el == null || el.Name != "ZSettings")
                {
                    SetDefaultValues();
                    return false;
                }

                // Members load into the existing instances, and their results are ignored, so this
                // method returns true whatever the members report.
                Zs.LoadFromXElement(el.Element("Zs"));
                Zl.LoadFromXElement(el.Element("Zl"));
                Zq.LoadFromXElement(el.Element("Zq"));
                Zf.LoadFromXElement(el.Element("Zf"));
                
                return true;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                // After an exception, all four members are replaced with new default instances.
                SetDefaultValues();                
                return false;
            }            
        }
    }
}

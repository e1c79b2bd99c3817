/*
 * Holds a complex impedance Z and a complex compensation factor, and gives them defaults,
 * tolerance-based equality, a text form and XML save and load. Both constructors and every load
 * path leave both values set. GetXElement writes Z and Factor as child elements, each with R
 * (real) and X (imaginary) attributes in invariant culture. LoadFromXElement reads that same
 * layout back and falls back to a default for each value it cannot read.
 */
using System;
using System.Numerics;
using System.Globalization;
using System.Xml.Linq;
namespace Sequencer.Model.RLModel
{
    /// <summary>
    /// Класс для хранения сопротивления и коэффициента компенсации
    /// </summary>
    public class Z_Factor
    {        
        /// <summary>
        /// Конструктор класса по умолчанию
        /// Z = 1.0
        /// Factor - real = 1.0, imag = 1.0
        /// </summary>
        public Z_Factor()
        {
            // Starts every new instance at Z = (1, 0) and Factor = (1, 1).
            SetDefaultValues();
        }
        #region Свойства
        /// <summary>
        /// Сопротивление
        /// </summary>
        public Complex Z { get; set; }
        /// <summary>
        /// Коэффициент компенсации
        /// </summary>
        public Complex Factor { get; set; }
        #endregion
        /// <summary>
        /// Конструктор копирования
        /// </summary>
        public Z_Factor(Z_Factor val)
        {
            // Complex is a struct, so the copy gets its own component values and shares no state
            // with val.
            Z = new Complex(val.Z.Real, val.Z.Imaginary);
            Factor = new Complex(val.Factor.Real, val.Factor.Imaginary);
        }
        /// <summary>
        /// Хэш
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Combines the two component hashes with XOR, so instances holding identical Z and
            // Factor get the same hash.
            return (Z.GetHashCode() ^ Factor.GetHashCode());
        }

        /// <summary>
        /// Сравнение объектов
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            // в obj ссылка на Z_Factor?
            if (!(obj is Z_Factor))
            {
                return false;
            }

            // Equality is by distance in the complex plane, not by exact bits. For example, Z =
            // (1, 0) against (1, 5e-11) gives a difference magnitude of 5e-11, which is within
            // 1e-10, so the values count as equal. Because the test is a strict greater-than, a
            // difference of exactly 1e-10 still counts as equal.
            Complex dif = (obj as Z_Factor).Z - this.Z;
            // если модуль разности значений импенданса больше точности
            if (dif.Magnitude > 1e-10)
            {
                return false;
            }

            // аналогично для Factor
            dif = (obj as Z_Factor).Factor - this.Factor;
            if (dif.Magnitude > 1e-10)
            {
                return false;
            }


            return true;
        }
        /// <summary>
        /// Оператор сравнения
        /// </summary>
        public static bool operator ==(Z_Factor val1, Z_Factor val2)
        {
            // Both null gives true and only the left null gives false. Otherwise the result comes
            // from Equals, which returns false when the right side is null.
            if (object.ReferenceEquals(val1, null))
            {
                if (object.ReferenceEquals(val2, null))
                {
                    return true;
                }
                return false;
            }
            return val1.Equals(val2);
        }
        /// <summary>
        /// Оператор неравенства
        /// </summary>
        public static bool operator !=(Z_Factor val1, Z_Factor val2)
        {
            // Mirrors operator == with every outcome negated.
            if (object.ReferenceEquals(val1, null))
            {
                if (object.ReferenceEquals(val2, null))
                {
                    return false;
                }
                return true;
            }
            return !val1.Equals(val2);
        }
        /// <summary>
        /// Вывести в строку
        /// </summary>
        public override string ToString()
        {
            // Shows Z in polar form, with magnitude and phase in degrees, and Factor in
            // rectangular form, each to two decimals. For example, Z = (1, 1) prints
            // Z=1.41,φ=45.00. No culture is passed, so the decimal separator follows the current
            // culture.
            return string.Format("Z={0:0.00},φ={1:0.00};R={2:0.00},X={3:0.00}",
                Z.Magnitude,
                Z.Phase * 180.0 / Math.PI,
                Factor.Real,
                Factor.Imaginary);
        }
        /// <summary>
        /// Задать параметры по умолчанию
        /// </summary>
        public void SetDefaultValues()
        {
            Z = new Complex(1.0, 0.0);
            Factor = new Complex(1.0, 1.0);
        }
        /// <summary>
        /// Получить XElement объект, в котором хранятся текущие параметры
        /// </summary>
        /// <param name="name"> Наименование элемента </param>
        /// <returns></returns>
        public XElement GetXElement(string name)
        {
            // Produces <name><Z R X/><Factor R X/></name>. Invariant culture keeps the decimal
            // point as '.', which matches the invariant parsing in LoadFromXElement. On an
            // exception it logs and returns null.
            try
            {
                return new XElement(name, 
                                    new XElement("Z",
                                                 new XAttribute("R", Z.Real.ToString(CultureInfo.InvariantCulture)),
                                                 new XAttribute("X", Z.Imaginary.ToString(CultureInfo.InvariantCulture))),
                                    new XElement("Factor",
                                                 new XAttribute("R", Factor.Real.ToString(CultureInfo.InvariantCulture)),
                                                 new XAttribute("X", Factor.Imaginary.ToString(CultureInfo.InvariantCulture))));
            }
            catch (Exception exc)
            {
                RetBase.Log.Logging.LogWriteException(exc);
                return null;
            }
        }
        /// <summary>
        /// Задать параметры на основании XElement объекта
        /// </summary>
        /// <param name="el"></param>
        public bool LoadFromXElement(XElement el)
        {
            try
            {
                // если элемент отсутствует...
                if (el == null)
                {
                    // A missing element resets both values to their defaults and reports false.
                    SetDefaultValues();
                    return false;
                }

                XAttribute attr1, attr2;
                double dVal1, dVal2;
                // сопротивление
                XElement zEl = el.Element("Z");
                attr1 = zEl != null ? zEl.Attribute("R") : null;
                attr2 = zEl != null ? zEl.Attribute("X") : null;
                // Z is taken only when the Z element exists and both R and X parse. If either
                // attribute is missing or unreadable, both parts are dropped and Z becomes (1, 0).
                if (zEl != null &&
                    attr1 != null && double.TryParse(attr1.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out dVal1) &&
                    attr2 != null && double.TryParse(attr2.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out dVal2))
                {
                    this.Z = new Complex(dVal1, dVal2);
                }
                else
                {
                    this.Z = new Complex(1.0, 0.0);
                }
                zEl = el.Element("Factor");
                attr1 = zEl != null ? zEl.Attribute("R") : null;
                attr2 = zEl != null ? zEl.Attribute("X") : null;
                // Same rule for Factor, with (1, 1) as the fallback.
                if (zEl != null &&
                    attr1 != null && double.TryParse(attr1.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out dVal1) &&
                    attr2 != null && double.TryParse(attr2.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out dVal2))
                {
                    this.Factor = new Complex(dVal1, dVal2);
                }
                else
                {
                    this.Factor = new Complex(1.0, 1.0);
                }
                // Returns true even when one or both values fell back to defaults. Only a null
                // element or an exception gives false.
                return true;
            }
            catch (Exception exc)
            {
                // On an exception, Factor is set to (1, 0), not the (1, 1) used by
                // SetDefaultValues.
                RetBase.Log.Logging.LogWriteException(exc);
                Z = new Complex(1.0, 0.0);
                Factor = new Complex(1.0, 0.0);
                return false;
            }
        }
    }
}

using System;
using System.Xml.Linq;
using System.Globalization;

namespace Sequencer.Model
{
    /// <summary>
    /// Результат выполнения оценки времени срабатывания/отпускания
    /// </summary>
    public class TimeAssessmentResult
    {
        /// <summary>
        /// Конструктор по умолчанию
        /// Type = -1, T = 0.0, Tdev = 0.0
        /// </summary>
        public TimeAssessmentResult()
        {
            // -1 lies outside the documented types 0 and 1, so a new result carries no assessment
            // type.
            Type = -1;
            T = 0.0;
            Tdev = 0.0;
        }
        /// <summary>
        /// This is a working field for LoadFromXElement only; it is neither saved nor compared.
        /// </summary>
        private XAttribute attr;

        #region Свойства Сохраняемые значения
        /// <summary>
        /// Тип оценки времени:
        /// 0 - Tcbop
        /// 1 - Tcbcl
        /// </summary>
        public int Type { get; set; }
        /// <summary>
        /// Собственно время
        /// </summary>
        public double T { get; set; }
        /// <summary>
        /// Погрешность оценки времени
        /// </summary>
        public double Tdev { get; set; }
        #endregion

        /// <summary>
        /// Конструктор копирования
        /// </summary>
        public TimeAssessmentResult(TimeAssessmentResult val)
        {
            // All three members are value types, so the copy is independent of val; val must not
            // be null.
            Type = val.Type;
            T = val.T;
            Tdev = val.Tdev;
        }

        /// <summary>
        /// Сравнение объектов.
        /// Правило: класс равен классу и значения равны с точностью до 1E-8
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            // obj - ссылка на экземпляр TimeAssessmentResult?
            if (!(obj is TimeAssessmentResult))
            {
                return false;
            }
            // проверить свойства на соответствие. Сначала Type
            if ((obj as TimeAssessmentResult).Type != this.Type)
            {
                return false;
            }
            // если разность T больше 1.0E-8, то считаем, что они не равны
            if (Math.Abs((obj as TimeAssessmentResult).T - this.T) > 1.0E-8)
            {
                return false;
            }
            // аналогично для Tdev
            if (Math.Abs((obj as TimeAssessmentResult).Tdev - this.Tdev) > 1.0E-8)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Хэш
        /// </summary>
        public override int GetHashCode()
        {
            // Equals compares T and Tdev with a tolerance, so only Type takes part in the hash.
            return Type.GetHashCode();
        }

        /// <summary>
        /// Оператор ==
        /// </summary>
        public static bool operator ==(TimeAssessmentResult val1, TimeAssessmentResult val2)
        {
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
        /// Оператор !=
        /// </summary>
        public static bool operator !=(TimeAssessmentResult val1, TimeAssessmentResult val2)
        {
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

        #region Сохранение/Загрузка из XElement
        /// <summary>
        /// Получить XElement объект, в котором хранятся текущие параметры
        /// </summary>
        /// <returns></returns>
        public XElement GetXElement
        {
            get
            {
                try
                {
                    // The element name "Result" is the one both LoadFromXElement here and
                    // TimeAssessment.LoadFromXElement look for. T and Tdev are written in the
                    // invariant culture so that parsing on load is exact.
                    return new XElement("Result",
                                        new XAttribute("Type", Type),
                                        new XAttribute("T", T.ToString(CultureInfo.InvariantCulture)),
                                        new XAttribute("Tdev", Tdev.ToString(CultureInfo.InvariantCulture)));
                }
                catch (Exception exc)
                {
                    RetBase.Log.Logging.LogWriteException(exc);
                    return null;
                }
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
                // несуществующий тэг?
                if (el == null || el.Name != "Result")
                {
                    // A missing or differently named element leaves the current values untouched
                    // and returns false.
                    return false;
                }
                // загружаем Тип
                attr = el.Attribute("Type");
                int iVal;
                // Each attribute falls back on its own to the constructor default (-1 or 0.0) when
                // it is missing or unparsable, and the method still returns true.
                Type = attr != null && int.TryParse(attr.Value, out iVal) ? iVal : -1;
                // собственно время
                double dCount;
                attr = el.Attribute("T");
                T = attr != null && double.TryParse(attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out dCount) ? dCount : 0.0;
                attr = el.Attribute("Tdev");
                Tdev = attr != null && double.TryParse(attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out dCount) ? dCount : 0.0;

                return true;
            }
            catch (Exception exc)
            {
                RetBase.Log.Logging.LogWriteException(exc);
                return false;
            }
        }
        #endregion
    }
}

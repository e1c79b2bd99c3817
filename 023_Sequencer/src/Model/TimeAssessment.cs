using System;
using System.Xml.Linq;
using System.Globalization;

namespace Sequencer.Model
{
    /// <summary>
    /// Класс для оценки срабатывания/отпускания
    /// </summary>
    public class TimeAssessment : BaseItem, ISerializable
    {
        #region Свойства
        /// <summary>
        /// Номер банка с аналоговыми входами, который будет анализироваться на торцах оценки времени
        /// </summary>
        public int StartAnalysingBankIndex { get; set; }
        /// <summary>
        /// Условие начала оценки времени
        /// </summary>
        public TimeAssessmentCondition StartCondition { get; set; }
        /// <summary>
        /// Условие окончания оценки времени
        /// </summary>
        public TimeAssessmentCondition StopCondition { get; set; }
        /// <summary>
        /// Необходимое значение
        /// </summary>
        public double T { get; set; }
        /// <summary>
        /// Минус точность
        /// </summary>
        public double TdevMinus { get; set; }
        /// <summary>
        /// Плюс точность
        /// </summary>
        public double TdevPlus { get; set; }
        /// <summary>
        /// Результат для Tcbop
        /// </summary>
        public TimeAssessmentResult Res { get; set; }
        #endregion

        /// <summary>
        /// Конструктор по умолчанию. Инициализирует объекты.
        /// </summary>
        public TimeAssessment()
        {
            // -1 is the unset value for StartAnalysingBankIndex, TdevMinus and TdevPlus, and the
            // same -1 is their fallback when an attribute is missing on load.
            StartAnalysingBankIndex = -1;
            StartCondition = new TimeAssessmentCondition();
            StopCondition = new TimeAssessmentCondition();
            T = 0.0;
            TdevMinus = -1.0;
            TdevPlus = -1.0;
            // The conditions and Res are created here because saving and loading call into them
            // without null checks.
            Res = new TimeAssessmentResult();
        }

        /// <summary>
        /// Конструктор копирования
        /// </summary>
        public TimeAssessment(TimeAssessment val)
        {
            StartAnalysingBankIndex = val.StartAnalysingBankIndex;
            // This is a deep copy: the conditions and the result are new objects, so the copy can
            // change without affecting val. val must not be null.
            StartCondition = new TimeAssessmentCondition(val.StartCondition);
            StopCondition = new TimeAssessmentCondition(val.StopCondition);
            T = val.T;
            TdevMinus = val.TdevMinus;
            TdevPlus = val.TdevPlus;
            Res = new TimeAssessmentResult(val.Res);
        }

        /// <summary>
        /// Сравнение объектов.
        /// Правило: класс равен классу и значения равны с точностью до 1E-8
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Equality covers only the fields declared in this class, and Name from BaseItem takes
            // no part in it.
            if (obj == null)
            {
                return false;
            }
            // obj - ссылка на TimeAssessment?
            if (!(obj is TimeAssessment))
            {
                return false;
            }
            // проверить все свойства на соответствие
            // сначала значения, так как это более простая проверка
            if ((obj as TimeAssessment).StartAnalysingBankIndex != this.StartAnalysingBankIndex)
            {
                return false;
            }
            // The conditions and the result are compared through their overloaded != operators.
            // Two null conditions therefore count as equal, and these checks do not throw on null.
            if ((obj as TimeAssessment).StartCondition != this.StartCondition)
            {
                return false;
            }
            if ((obj as TimeAssessment).StopCondition != this.StopCondition)
            {
                return false;
            }
            // если разность T больше 1.0E-8, то считаем, что они не равны
            if (Math.Abs((obj as TimeAssessment).T - this.T) > 1.0E-8)
            {
                return false;
            }
            // The bounds use the same 1e-8 tolerance as T, e.g. -1.0 and -1.000000001 are equal.
            if (Math.Abs((obj as TimeAssessment).TdevMinus - this.TdevMinus) > 1.0E-8)
            {
                return false;
            }
            if (Math.Abs((obj as TimeAssessment).TdevPlus - this.TdevPlus) > 1.0E-8)
            {
                return false;
            }
            // результат
            if ((obj as TimeAssessment).Res != this.Res)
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
            return base.GetHashCode();
        }

        /// <summary>
        /// Оператор ==
        /// </summary>
        public static bool operator ==(TimeAssessment val1, TimeAssessment val2)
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
        public static bool operator !=(TimeAssessment val1, TimeAssessment val2)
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
        public XElement GetXElement
        {
            get
            {
                try
                {
                    // The attribute is named StartAnalyseBankIndex, not after the property, and
                    // LoadFromXElement reads that same name. Res adds the child "Result". A
                    // condition that returns null is skipped by XElement, so the element is then
                    // written without it.
                    return new XElement("TimeAssessment",
                                        new XAttribute("Name", Name),
                                        new XAttribute("StartAnalyseBankIndex", StartAnalysingBankIndex),
                                        StartCondition.GetXElement("StartCondition"),
                                        StopCondition.GetXElement("StopCondition"),
                                        new XAttribute("T", T.ToString(CultureInfo.InvariantCulture)),
                                        new XAttribute("TdevMinus", TdevMinus.ToString(CultureInfo.InvariantCulture)),
                                        new XAttribute("TdevPlus", TdevPlus.ToString(CultureInfo.InvariantCulture)),
                                        Res.GetXElement);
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
        public override bool LoadFromXElement(XElement el)
        {
            // если элемент не существует или не соответствует требуемому...
            if (el == null || el.Name != "TimeAssessment")
            {
                // A missing or differently named element leaves every field, including the base
                // ones, as it was.
                return false;
            }
            // BaseItem reads its own fields from the same element before this class reads its own;
            // the base return value is not used.
            base.LoadFromXElement(el);
            try
            {
                // загружаем StartAnalyseBank Индекс
                XAttribute attr = el.Attribute("StartAnalyseBankIndex");
                int nVal;
                // A missing or unparsable index gives -1, as in the constructor.
                StartAnalysingBankIndex = attr != null && int.TryParse(attr.Value, out nVal) ? nVal : -1;
                // загружаем стартовое условие
                StartCondition.LoadFromXElement(el.Element("StartCondition"));
                // загружаем условие стопа
                StopCondition.LoadFromXElement(el.Element("StopCondition"));
                // загружаем значение T
                var dVal = 0.0;
                attr = el.Attribute("T");
                // Each value falls back to -1.0 on its own when missing or unparsable, and dVal is
                // reused between the parses.
                T = attr != null && double.TryParse(attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out dVal) ? dVal : -1.0;
                attr = el.Attribute("TdevMinus");
                TdevMinus = attr != null && double.TryParse(attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out dVal) ? dVal : -1.0;
                attr = el.Attribute("TdevPlus");
                TdevPlus = attr != null && double.TryParse(attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out dVal) ? dVal : -1.0;
                // результат
                Res.LoadFromXElement(el.Element("Result"));
                // The conditions and Res were loaded into the existing objects, not replaced, and
                // their own results are not checked. true therefore means only that no exception
                // occurred.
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

    /// <summary>
    /// Условия начала/окончания оценки времени срабатывания
    /// </summary>
    public class TimeAssessmentCondition
    { 
        /// <summary>
        /// This is a working field for LoadFromXElement only; it is neither saved nor compared.
        /// </summary>
        private XAttribute attr;
        /// <summary>
        /// Конструктор по умолчанию. Инициализирует объекты.
        /// </summary>
        public TimeAssessmentCondition()
        {
            // Type 0 means no condition, and Contact stays null until a discrete-input condition
            // sets it.
            Type = 0;
            BankIndex = 0;
        }

        /// <summary>
        /// Конструктор с заданием типа и аналогового банка
        /// </summary>
        public TimeAssessmentCondition(int type, int bankIndex)
        {
            // Contact is left null by this constructor.
            Type = type;
            BankIndex = bankIndex;
        }

        /// <summary>
        /// Конструктор с заданием типа, дискретного канала и его состояния
        /// </summary>
        public TimeAssessmentCondition(int type, int contIndex, int contType)
        {
            // BankIndex keeps its default of 0 in this constructor.
            Type = type;
            Contact = new InContact(contIndex, contType, true);
        }

        #region Свойства Сохраняемые значения
        /// <summary>
        /// Тип оценки времени:
        /// 0 - нет
        /// 1 - торец аналоговый
        /// 2 - дискретный вход
        /// </summary>
        public int Type { get; set; }
        /// <summary>
        /// Номер банка аналоговых входов
        /// </summary>
        public int BankIndex { get; set; }
        /// <summary>
        /// Дискретный вход
        /// </summary>
        public InContact Contact { get; set; }
        #endregion

        /// <summary>
        /// Конструктор копирования
        /// </summary>
        public TimeAssessmentCondition(TimeAssessmentCondition val)
        {
            Type = val.Type;
            BankIndex = val.BankIndex;
            // Contact is copied only for Type 2, so for any other type the copy's Contact stays
            // null even if val had one.
            if (Type == 2)
            {
                Contact = new InContact(val.Contact);
            }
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
            // obj - ссылка на TimeAssessmentCondition?
            if (!(obj is TimeAssessmentCondition))
            {
                return false;
            }
            // проверить свойства
            int eType = (obj as TimeAssessmentCondition).Type;
            // тип
            if (eType != this.Type)
            {
                return false;
            }
            // если тип - аналоговый торец, то проверяем банк
            if (eType == 1 && (obj as TimeAssessmentCondition).BankIndex != this.BankIndex)
            {
                return false;
            }

            // иначе - дискретный вход
            if (eType == 2 && (obj as TimeAssessmentCondition).Contact != this.Contact)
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
            return base.GetHashCode();
        }

        /// <summary>
        /// Оператор ==
        /// </summary>
        public static bool operator ==(TimeAssessmentCondition val1, TimeAssessmentCondition val2)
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
        public static bool operator !=(TimeAssessmentCondition val1, TimeAssessmentCondition val2)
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
        /// <param name="elName"> Наименование элемента </param>
        /// </summary>
        public XElement GetXElement(string elName)
        {
            try
            {
                var el = new XElement(elName, new XAttribute("Type", Type));
                if (el == null)
                {
                    return null;
                }
                // Type 1 stores BankIndex as an attribute and no Contact. Every other type adds
                // Contact's element instead, when Contact is set, and does not save BankIndex.
                if (Type == 1)
                {
                    el.Add(new XAttribute("BankIndex", BankIndex));
                }
                else if (Contact != null)
                {
                    el.Add(Contact.GetXElement);
                }

                return el;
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
        public bool LoadFromXElement(XElement el)
        {
            try
            {
                // el must not be null: a null el throws here, and the exception is logged and
                // reported as false.
                attr = el.Attribute("Type");
                // загружаем Тип
                int nType;
                // A missing or unparsable Type reads as 1, and for that type a missing BankIndex
                // also falls back to 1.
                Type = attr != null && int.TryParse(attr.Value, out nType) ? nType : 1;
                if (Type == 1)
                {
                    attr = el.Attribute("BankIndex");
                    BankIndex = attr != null && int.TryParse(attr.Value, out nType) ? nType : 1;
                }
                else
                {
                    // An existing Contact is reused and loaded in place. The child that is read is
                    // named Input.
                    if (this.Contact == null)
                    {
                        this.Contact = new InContact();
                    }
                    this.Contact.LoadFromXElement(el.Element("Input"));
                }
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

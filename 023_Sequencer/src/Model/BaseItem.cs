using System;
using System.Xml.Linq;

namespace Sequencer.Model
{
    /// <summary>
    /// Базовый класс - cовместимость с базами xml-данных
    /// вложенность xml-элементов разделена на 4 класса матрешек
    /// имеет интерфейс на всех уровнях для загрузки и записи xml-данных
    /// имеет интерфейс на всех уровнях для конструирования redtom - структур на основе инициализированных xml-дерявчпч экземпляров 
    /// </summary>
    public class BaseItem : IComparable<BaseItem>
    {
        /// <summary>
        /// Событие на изменение между вкл и выкл элемента
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// Генерация события на изменение между вкл и выкл элемента
        /// </summary>
        protected virtual void OnChanged()
        {
            // Raised with null event args, so handlers must not read e. Nothing happens when no
            // handler is attached.
            if (Changed != null)
            {
                Changed(this, null);
            }
        }

        /// <summary>
        /// Генерация события на изменение между вкл и выкл элемента
        /// </summary>
        /// <param name="sender">источник события</param>
        /// <param name="e">пустой аргумент</param>
        protected virtual void OnChanged(object sender, EventArgs e)
        {
            // Forwards the original sender and args, so a handler attached here sees the item that
            // raised the change, not this one.
            if (Changed != null)
            {
                Changed(sender, e);
            }
        }

        /// <summary>
        /// Конструктор по умолчанию проверки
        /// </summary>
        public BaseItem()
        {
            // проверка элемента - разрешить всегда!
            IsEnabled = true;
            // These defaults differ from loading an element without attributes: here the item is
            // enabled, while LoadFromXElement reads a missing Enabled as false.
            Index = 0;
            Name = string.Empty;
            Title = string.Empty;
        }

        /// <summary>
        /// Конструктор копирования
        /// </summary>
        /// <param name="val">копии</param>
        public BaseItem(BaseItem val)
        {
            // val must not be null. Handlers of Changed are not carried over, so the copy starts
            // with none.
            IsEnabled = val.IsEnabled;
            Index = val.Index;
            Name = val.Name;
            Title = val.Title;
        }

        /// <summary>
        /// запись и чтение состояния активности (индикатор)
        /// </summary>
        public bool IsEnabled
        {
            get;
            set;
        }

        /// <summary>
        /// Числовой индекс / условный номер
        /// </summary>
        public int Index
        {
            get;
            set;
        }

        /// <summary>
        /// идентификатор объекта - имя без пробелов (в xml - части)
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// описание объекта
        /// </summary>
        public string Title
        {
            get;
            set;
        }

        /// <summary>
        /// Перегрузка метода - требуемый для корректной операции сравнения 
        /// в теории: прерывает бесконечный цикл реализации интерфейса
        /// </summary>
        /// <returns>хеш код - нестабилен не использовать</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Позиционный преход
        /// </summary>
        /// <param name="obj">объект для сравнения - по индексу</param>
        /// <returns>равенство индексов</returns>
        public bool EqualsIndex(object obj)
        {
            // Compares Index only; Enabled, Name and Title are ignored. Null or a non-BaseItem
            // gives false.
            if (obj == null)
            {
                return false;
            }

            if (!(obj is BaseItem))
            {
                return false;
            }

            return ((BaseItem)obj).Index == Index;
        }

        /// <summary>
        /// проверка на равенство - с использованием Equals
        /// </summary>
        /// <param name="obj">второй объект</param>
        /// <returns>равенство объекта</returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (!(obj is BaseItem))
            {
                return false;
            }

            // All four base fields must match, and strings are compared ordinally and
            // case-sensitively. Fields added by a subclass take part only if it overrides Equals.
            if (((BaseItem)obj).IsEnabled != IsEnabled)
            {
                return false;
            }

            if (((BaseItem)obj).Index != Index)
            {
                return false;
            }

            if (((BaseItem)obj).Name != Name)
            {
                return false;
            }

            if (((BaseItem)obj).Title != Title)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Реализация интерфейса: сравнение по индексу
        /// </summary>
        /// <param name="item">второй объект</param>
        /// <returns>разность индексов</returns>
        public int CompareTo(BaseItem item)
        {
            // Order is the sign of the difference: Index 3 against 7 gives -4, so 3 sorts first.
            // item must not be null.
            return Index - item.Index;
        }

        /// <summary>
        /// Чтение из Xml-потока
        /// </summary>
        /// <param name="el">ссылка на xml-элемент</param>
        /// <returns>результат чтения</returns>
        public virtual bool LoadFromXElement(XElement el)
        {
            // Each attribute falls back on its own when missing or unparsable: Enabled false,
            // Index 0, empty strings. Only an exception, such as a null el, returns false, and
            // fields read before it keep their new values.
            try
            {
                attr = el.Attribute("Enabled");
                IsEnabled = attr != null && bool.TryParse(attr.Value, out boVal) ? boVal : false;
            }

            catch (Exception ex)
            {
                RetBase.Log.Logging.LogWriteException(ex);
                return false;
            }

            try
            {
                attr = el.Attribute("Index");
                Index = attr != null && int.TryParse(attr.Value, out nVal) ? nVal : 0;
            }

            catch (Exception ex)
            {
                RetBase.Log.Logging.LogWriteException(ex);
                return false;
            }

            try
            {
                attr = el.Attribute("Name");
                Name = attr != null ? attr.Value : string.Empty;
            }

            catch (Exception ex)
            {
                RetBase.Log.Logging.LogWriteException(ex);
                return false;
            }

            try
            {
                attr = el.Attribute("Title");
                Title = attr != null ? attr.Value : string.Empty;
            }

            catch (Exception ex)
            {
                RetBase.Log.Logging.LogWriteException(ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Базовые атрибуты на запись в Xml-поток
        /// </summary>
        /// <param name="name">имя xml-элемента</param>
        /// <returns>созданный xml-элемент</returns>
        public XElement GetBaseXElement(string name)
        {
            try
            {
                // A null Name or Title makes the XAttribute constructor throw. The result is then
                // null, and callers must check for it.
                return new XElement(name,
                                new XAttribute("Enabled", IsEnabled),
                                new XAttribute("Index", Index),
                                new XAttribute("Name", Name),
                                new XAttribute("Title", Title));
            }
            catch (Exception ex)
            {
                RetBase.Log.Logging.LogWriteException(ex);
                return null;
            }
        }

        /// <summary>
        /// Базовые атрибуты на запись в Xml-поток - для Retom-определений
        /// </summary>
        /// <param name="name">имя xml-элемента</param>
        /// <returns>созданный xml-элемент</returns>
        public XElement GetBaseXElementForRetom(string name)
        {
            try
            {
                // Only Enabled and Index are written, so loading this element back leaves Name and
                // Title empty.
                return new XElement(name,
                                new XAttribute("Enabled", IsEnabled),
                                new XAttribute("Index", Index));
            }

            catch (Exception ex)
            {
                RetBase.Log.Logging.LogWriteException(ex);
                return null;
            }
        }

        /// <summary>
        /// Scratch fields for parsing, shared with subclasses. Their values after a load carry no
        /// meaning.
        /// </summary>
        protected XAttribute attr;
        protected int nVal;
        protected double dVal;
        protected bool boVal = true;
    }
}

/*
 * Keeps an ordered list of TimeAssessment items and gives it deep copying, element-wise equality
 * and XML save and load. Saving hands the list to ItemsList under the name TimeAssessments.
 * Loading goes LoadFromXElement → LoadItems → TimeAssessment.LoadFromXElement for each
 * TimeAssessment child. The XElement constructor runs that same load chain. Every load path
 * replaces the list rather than appending to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Sequencer.Model
{
    /// <summary>
    /// Список оценок времени срабатывания
    /// </summary>
    public class TimeAssessments
    {
        /// <summary>
        /// The setter stores the given reference as is, so the caller and this object then share
        /// one list, which may be null.
        /// </summary>
        private List<TimeAssessment> _list;
        /// <summary>
        /// Список
        /// </summary>
        public List<TimeAssessment> List
        {
            get { return _list; }
            set { _list = value; }
        }
        /// <summary>
        /// Сохранить текущий объект в виде XElement
        /// </summary>
        public XElement GetXElement
        {
            get 
            {
                try
                {
                    // Uses the element name TimeAssessments, which LoadFromXElement requires on
                    // reading. On an exception it logs and returns null.
                    return new ItemsList<TimeAssessment>(_list).GetXElement("TimeAssessments");
                }
                catch (Exception exc)
                {
                    RetBase.Log.Logging.LogWriteException(exc);
                    return null;
                }
            }
        }

        /// <summary>
        /// Конструктор по умолчанию.
        /// </summary>
        public TimeAssessments()
        {
            // инициализировать список
            _list = new List<TimeAssessment>();
        }

        /// <summary>
        /// Конструктор копирования
        /// </summary>
        /// <param name="val"></param>
        public TimeAssessments(TimeAssessments val)
        {
            // Clones each item through the TimeAssessment copy constructor, so edits to the copy's
            // items leave val untouched. A null val throws here.
            _list = new List<TimeAssessment>(val._list.Select(assessment=> new TimeAssessment(assessment)));
        }
        /// <summary>
        /// Конструктор на основании XElement
        /// </summary>
        public TimeAssessments(XElement el)
        {
            // The return value is ignored. Afterwards _list is never null: it is empty when el is
            // null, has another name, or loading throws.
            LoadFromXElement(el);
        }

        /// <summary>
        /// Comparison is by position: counts must match and each pair must pass Equals at the same
        /// index, so [a, b] and [b, a] differ. Two null lists are equal and one null list is not. A
        /// null item in list1 throws, which is caught and yields false.
        /// </summary>
        private bool IsEqualsLists(List<TimeAssessment> list1, List<TimeAssessment> list2)
        {
            try
            {
                if (object.ReferenceEquals(list1, null))
                {
                    if (object.ReferenceEquals(list2, null))
                    {
                        return true;
                    }
                    return false;
                }
                if (object.ReferenceEquals(list2, null))
                {
                    return false;
                }
                // если размер не равен
                if (list1.Count != list2.Count)
                {
                    return false;
                }
                for (int i = 0; i < list1.Count; i++)
                {
                    if (!list1[i].Equals(list2[i]))
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (Exception exc)
            {
                RetBase.Log.Logging.LogWriteException(exc);
                return false;
            }
        }
        /// <summary>
        /// Сравнение объектов.
        /// Правило: класс равен классу и списки равны
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            // obj - ссылка на TimeAssessments?
            if (!(obj is TimeAssessments))
            {
                return false;
            }

            return IsEqualsLists((obj as TimeAssessments)._list, this._list);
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
        public static bool operator ==(TimeAssessments val1, TimeAssessments val2)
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
        public static bool operator !=(TimeAssessments val1, TimeAssessments val2)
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
        /// <summary>
        /// Загрузить список 
        /// </summary>
        bool LoadItems(XElement el)
        {
            try
            {
                // Clearing makes a load replace the items instead of appending to what was there.
                if (_list == null)
                {
                    _list = new List<TimeAssessment>();
                }
                // очистить список
                if (_list.Count > 0)
                {
                    _list.Clear();
                }
                // получить XML-элементы
                var items = el.Elements("TimeAssessment");
                if (items == null)
                {
                    return false;
                }
                // пройти по всем элементам
                TimeAssessment item;
                // Children with other names are skipped, and document order is kept. The item's
                // load result is not checked, so an item is still added when its own load fails
                // partway.
                foreach (XElement itemEl in items)
                {
                    // создать новый элемент
                    item = new TimeAssessment();
                    if (item != null)
                    {
                        item.LoadFromXElement(itemEl);
                        _list.Add(item);
                    }
                }
                return true;
            }
            catch (Exception exc)
            {
                RetBase.Log.Logging.LogWriteException(exc);
                return false;
            }
        }

        #region Сохранение/загрузка из XElement
        /// <summary>
        /// Загрузить объект на основании данных в XElement
        /// </summary>
        public bool LoadFromXElement(XElement el)
        {
            // The old list is discarded before the name check. A null or misnamed element
            // therefore leaves an empty list and returns false.
            try
            {
                // создать новый список
                _list = new List<TimeAssessment>();
                // если переданный элемент не существует, или его имя не соответствует
                if (el == null || el.Name != "TimeAssessments")
                {
                    return false;
                }

                return LoadItems(el);
            }
            catch (Exception exc)
            {
                RetBase.Log.Logging.LogWriteException(exc);
                // Any exception also ends with an empty list, so callers never see a partly filled
                // list.
                _list = new List<TimeAssessment>();
                return false;
            }
        }
        #endregion
    }
}

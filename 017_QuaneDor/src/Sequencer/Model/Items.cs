using QuaneDor.Sequencer.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace QuaneDor.Sequencer.Model
{
    /// <summary>
    /// Two items count as equal when their Index matches, whatever their other fields; two nulls
    /// are equal.
    /// </summary>
    public class IndexComparer<T> : IEqualityComparer<T> where T: BaseItem
    {
        public bool Equals(T itm1, T itm2)
        {
            if (ReferenceEquals(itm1, itm2))
                return true;

            if (ReferenceEquals(itm1, null) || ReferenceEquals(itm2,null))
                return false;

            return (itm1.Index == itm2.Index);
        }

        public int GetHashCode(T itm)
        {
            if (ReferenceEquals(itm, null))
                return 0;
            // The hash uses only Index, to agree with Equals.
            return itm.Index.GetHashCode();
        }
    }

	/// <summary>
	/// Обобщенный класс списка объектов с возможностью уведомлений
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public class ItemsList <T> : IList<T> where T:BaseItem
	{
		#region Реализация подписки на событие изменения

		/// <summary>
		/// Непосредственно хранимый список элементов
		/// </summary>
		private List<T> _listItems;

		/// <summary>
		/// Обработчик события изменения списка
		/// </summary>
		public event EventHandler CollectionChanged;

		/// <summary>
		/// Метод регистрации события изменения списка подписки
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnCollectionChanged(object sender, EventArgs e)
		{
			// The event passes null arguments, so handlers must not read them.
			if (CollectionChanged != null)
				CollectionChanged(this, null);
		}
		
		#endregion

		#region Описание конструкторов

		/// <summary>
		/// Простой конструктор
		/// </summary>
		public ItemsList()
		{
			// Просто создаем пустой список
			_listItems = new List<T>();
		}
		
		/// <summary>
		/// Базовый конструктор
		/// </summary>
		/// <param name="val"></param>
		public ItemsList(List<T> val)
		{
			// The list is copied, so later Add or Remove calls do not change the caller's list;
			// the items themselves are shared.
			_listItems = new List<T>(val);
		}

        /// <summary>
        /// Базовый конструктор копирования
        /// </summary>
        /// <param name="val"></param>
        public ItemsList(ItemsList<T> val)
        {
            _listItems = new List<T>(val._listItems);
        }

		#endregion

		#region Реализация интерфейсов и свойств

		/// <summary>
		/// Непосредственно список элементов
		/// </summary>
		public List<T> Items
		{
			get
			{
				return _listItems;
			}
			set
			{
				// Replacing the whole list, like LoadDefaultList, raises no CollectionChanged.
				_listItems = value;
			}
		}

		/// <summary>
		/// Список по умолчанию
		/// </summary>
		public virtual List<T> DefaultList
		{
			get
			{
				return new List<T>();
			}
		}


		/// <summary>
		/// Функция полной очистки списка
		/// </summary>
		public void ClearAllItems()
		{
			_listItems.Clear();
			OnCollectionChanged(this, null);
		}

        /// <summary>
        /// Функция обращения к эл-ту по его индексу
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public T EqualIndexItem(int index)
        {
            // Returns the first item with this Index, or null; the scan is linear.
            foreach (var itm in _listItems)
                if (itm.Index == index)
                    return itm;

            return null;
        }

        /// <summary>
        /// Находится ли в списке элемент с таким индексом
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public bool ContainsIndex(int index)
        {
            foreach (var itm in _listItems)
                if (itm.Index == index)
                    return true;

            return false;
        }

		/// <summary>
		/// Функция загрузки списка по умолчанию
		/// </summary>
		public void LoadDefaultList()
        {
        	_listItems = DefaultList;
        }
		
		#endregion

		#region Реализация интерфейса IList<T>

		public T this[int index]
        {
            get { return _listItems[index]; }
            // Setting an item by position raises no CollectionChanged, unlike Add, Insert and the
            // removals.
            set { _listItems[index] = value; }
        }
        public void Add(T item)
        {
            _listItems.Add(item);
            OnCollectionChanged(this, null);
        }

        public void Clear()
        {
            _listItems.Clear();
            OnCollectionChanged(this, null);
        }

        public bool Contains(T item)
        {
            return _listItems.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            _listItems.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return _listItems.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool IsFixedSize
        {
            get { return false; }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _listItems.GetEnumerator();
        }

        public IEnumerator<T> GetEnumerator()
        {
            foreach (T item in _listItems)
                yield return item;
        }

        public int IndexOf(T item)
        {
            return _listItems.IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            _listItems.Insert(index, item);
            OnCollectionChanged(this, null);
        }

        public bool Remove(T item)
        {
            bool bRet = _listItems.Remove(item);
            // The change is reported even when nothing was removed.
            OnCollectionChanged(this, null);
            return bRet;
        }

        public void RemoveAt(int index)
        {
            _listItems.RemoveAt(index);
            OnCollectionChanged(this, null);
        }
        #endregion
        
        #region Функции конвертации в/из XElement
        
    	/// <summary>
    	/// Функция конвертации в XElement
    	/// </summary>
        /// <param name="name">Уникальное название элемента</param>
        /// <returns></returns>
    	public XElement GetXElement(string name)
    	{
			// Returns null, not an empty element, when the list is empty or any item fails, so the
			// parent element leaves out this child.
			try
			{
	        	// Создаем элемент
	        	XElement el = new XElement(name);
	
	    		// Расширяем его элементами
	    		foreach (T item in _listItems)
	    			el.Add(((IItem)item).GetXElement);
	
	    		// Возвращем элемент, если в нем что-нибудь есть
	        	if (el.HasElements)
	        		return el;
	
	        	// Если не было элементов, то возвращаем null
	        	return null;
			} catch (Exception ex)
			{
			    return null;
			}
    	}
        
        #endregion
	}
}

/*
 * Wraps a List<T> of BaseItem-derived items behind IList<T> and serialises the items to XML. It
 * raises CollectionChanged with null arguments after each add, insert, remove or clear made
 * through its methods. Changes made through the Items list, the indexer setter or LoadDefaultList
 * raise nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Sequencer.Model
{
    public class ItemsList<T> : IList<T> where T : BaseItem
    {
        #region Events
        public event EventHandler CollectionChanged;
        #endregion
        #region IList<T>
        private List<T> _listItems;
        #region ICollection<T>
        #region Properties
        public int Count { get { return _listItems.Count; } }
        public bool IsReadOnly { get { return false; } }
        public bool IsFixedSize { get { return false; } }
        #endregion
        #region Functions
        public void Add(T item) { _listItems.Add(item); OnCollectionChanged(this, null); }
        public void Clear() { _listItems.Clear(); OnCollectionChanged(this, null); }
        public bool Contains(T item) { return _listItems.Contains(item); }
        /// <summary>
        /// Linear scan that returns the first item with a matching Index, or null; with duplicate
        /// indexes the earlier item wins.
        /// </summary>
        public T EqualIndexItem(int index)
        {
            foreach (T item in _listItems)
            {
                if (item.Index == index) return item;
            }
            return null;
        }
        public bool ContainsIndex(int index)
        {
            foreach (T item in _listItems)
            {
                if (item.Index == index) return true;
            }
            return false;
        }
        public void CopyTo(T[] array, int arrayIndex) { _listItems.CopyTo(array, arrayIndex); }
        #endregion
        #endregion
        #region IEnumerable
        #region Functions
        IEnumerator IEnumerable.GetEnumerator() { return _listItems.GetEnumerator(); }
        /// <summary>
        /// Walks the live inner list, so changing the list during enumeration makes List's
        /// enumerator throw.
        /// </summary>
        public IEnumerator<T> GetEnumerator() { foreach (T item in _listItems) { yield return item; } }
        #endregion
        #endregion
        #region IList
        #region Properties
        public T this[int index] { get { return _listItems[index]; } set { _listItems[index] = value; } }
        #endregion
        #region Functions
        public int IndexOf(T item) { return _listItems.IndexOf(item); }
        public void Insert(int index, T item) { _listItems.Insert(index, item); OnCollectionChanged(this, null); }
        /// <summary>
        /// Raises CollectionChanged even when the item was not found and nothing was removed.
        /// </summary>
        public bool Remove(T item) { bool res = _listItems.Remove(item); OnCollectionChanged(this, null); return res; }
        public void RemoveAt(int index) { _listItems.RemoveAt(index); OnCollectionChanged(this, null); }
        #endregion
        #endregion
        #endregion
        #region Constructors
        public ItemsList()
        {
            _listItems = new List<T>();
        }
        /// <summary>
        /// Copies the list, so adding through the wrapper leaves the caller's list unchanged, while
        /// the items themselves stay shared.
        /// </summary>
        public ItemsList(List<T> val)
        {
            _listItems = new List<T>(val);
        }
        public ItemsList(ItemsList<T> val)
        {
            _listItems = new List<T>(val._listItems);
        }
        #endregion
        #region Functions
        /// <summary>
        /// Exposes the inner list itself; assigning it swaps the list without raising
        /// CollectionChanged.
        /// </summary>
        public List<T> Items { get { return _listItems; } set { _listItems = value; } }
        public virtual List<T> DefaultList { get { return new List<T>(); } }
        public void ClearAllItems()
        {
            _listItems.Clear();
            OnCollectionChanged(this, null);
        }
        private void OnCollectionChanged(object sender, EventArgs e)
        {
            if (CollectionChanged != null) CollectionChanged(this, null);
        }
        /// <summary>
        /// Replaces the list with DefaultList, which is empty unless a subclass overrides it,
        /// without raising CollectionChanged.
        /// </summary>
        public void LoadDefaultList()
        {
            _listItems = DefaultList;
        }
        /// <summary>
        /// Each item must implement ISerializable, or the cast throws and the result is a logged
        /// null. Items whose element is null add nothing, so when no child was added, e.g. for an
        /// empty list, it returns null instead of an empty element.
        /// </summary>
        public XElement GetXElement(string name)
        {
            try
            {
                XElement el = new XElement(name);
                foreach (T item in _listItems)
                {
                    el.Add(((ISerializable)item).GetXElement);
                }
                if (el.HasElements)
                {
                    return el;
                }
                return null;
            }
            catch (Exception ex) { RetBase.Log.Logging.LogWriteException(ex); return null; }
        }
        #endregion
    }
}

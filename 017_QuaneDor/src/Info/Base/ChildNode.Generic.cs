/*
 * A tree node that owns an optional typed list of children and exposes it through list, enumerator
 * and collection-changed interfaces. The list exists only if a constructor or the reading of a
 * non-empty Childs element creates it. Without it, Count, Contains and enumeration report empty,
 * while the guarded mutators throw. Add, Insert, Remove, Clear and the indexers keep parent links
 * consistent: an incoming ChildNode must have no parent and gets this node, and one that leaves
 * gets null. These members and the range methods raise CollectionChanged through the virtual
 * OnCollectionChanged, which derived nodes override to adjust their own state first.
 */
using System;
using System.Xml.Linq;
using RetBase.Log;
using RetBase.NotifyPropertyChanged;

namespace QuaneDor.Info.Base
{
    using RetBase;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    /// <summary>
    /// Класс имеет потомков
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [Serializable]
    public class ChildNode<T> : ChildNode, IChildNode<T>, IEnumerator<T>
    {
        #region Свойства

        /// <summary>
        /// Null means the node has no child collection at all, which differs from an empty one:
        /// Count is 0, IsReadOnly is true and Add throws.
        /// </summary>
        IList<T> m_pChilds = null;
        /// <summary>
        /// Коллекция потомков
        /// </summary>
        public IList<T> Childs { get { return m_pChilds; } }

        #endregion

        #region Реализация
        #region Конструкторы

        /// <summary>
        /// По умолчанию, без потомков
        /// </summary>
        public ChildNode() { }

        /// <summary>
        /// Only true creates the list; false leaves the node childless, as the default constructor
        /// does.
        /// </summary>
        public ChildNode(bool hasChild) : base()
        {
            if (hasChild)
                m_pChilds = new List<T>();
        }

        /// <summary>
        /// Создание потомков через массив
        /// </summary>
        /// <param name="childList">Массив потомков</param>
        public ChildNode(T[] childList)
            : base()
        {
            // The array is copied, then each ChildNode element is given this node as parent; any
            // previous parent is simply replaced here.
            m_pChilds = new List<T>(childList);
            foreach (T item in this)
            {
                if (item is ChildNode)
                    (item as ChildNode).Parent = this;
            }
        }

        public ChildNode(SerializationInfo info, StreamingContext context)
            : base()
        {
            int count = (int)info.GetValue("ChildCount", typeof(int));

            if (count > 0)
            {
                if (m_pChilds == null)
                    m_pChilds = new List<T>();
                for (int i = 0; i < count; i++)
                {
                }
            }

        }
        #endregion

        #region Методы
        /// <summary>
        /// Base content is written first; the children follow via WriteXmlChild under the name
        /// Childs only when the list exists, so a node without a list writes nothing for them.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
           
            base.WriteXml(writer);
            if (m_pChilds != null)
            {
                WriteXmlChild(writer, this, "Childs");
            }
        }


        /// <summary>
        /// Called for each element met during reading: Childs creates the list if it is missing and
        /// the element is non-empty, then reads the items into this node; other names go to the
        /// base class.
        /// </summary>
        protected override void ParseXmlElement(XmlReader reader)
        {
            switch (reader.LocalName)
            {
                case "Childs":
                    if (!reader.IsEmptyElement && m_pChilds == null)
                        m_pChilds = new List<T>();
                    ReadXmlChild(this, reader, this);
                    break;
                default:
                    base.ParseXmlElement(reader);
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Создание записи XElement
        /// </summary>
        /// <returns></returns>
        public XElement Serialize()
        {
            XElement ansXML;
            using (MemoryStream memoryStream = new MemoryStream())
            {
                // Serializes the runtime type, not just ChildNode<T>, into memory and loads the
                // output as an XElement; the stream and reader are disposed before returning.
                XmlSerializer xmlFormat = new XmlSerializer(this.GetType());

                xmlFormat.Serialize(memoryStream, this);
                // Rewind so the reader starts at the beginning of what was just written.
                memoryStream.Position = 0;
                using (XmlReader xmlReader =
                    XmlReader.Create(memoryStream))
                {
                    ansXML = XElement.Load(xmlReader);
                }
            }
            return ansXML;
        }
        #endregion

        #region IList<T>
        
        public int Count 
        { 
            get 
            {
                if (m_pChilds != null)
                    return m_pChilds.Count;
                return 0;
            }
        }

        public bool IsReadOnly 
        { 
            get 
            {
                // Read-only when no list exists, matching Add and the other mutators throwing in
                // that case.
                return m_pChilds == null || m_pChilds.IsReadOnly;
            } 
        }

        public void Add(T value) 
        {
            // Checks run before the insert, so a failed Add leaves the list and the item
            // untouched; the parent is linked after the insert, and the event fires last.
            if (m_pChilds == null)
                throw new Exception(String.Format("Невозможно добавить элемент {0} в коллекцию, коллекция не создана.",value.ToString()));
            if (value is ChildNode && (value as ChildNode).Parent != null)
                throw new Exception(String.Format("Невозможно установить элемент {0}: Элемент уже имеет другого родителя", value.ToString()));
            m_pChilds.Add(value);
            if (value is ChildNode)
                (value as ChildNode).Parent = this;

            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, value));
        }

        public void Clear()
        {
            if (m_pChilds == null)
                throw new Exception(String.Format("Невозможно очиститьколлекцию, коллекция не создана."));
            // Parent links are cleared first; no event is raised if the list was already empty.
            foreach (T item in m_pChilds)
            {
                if (item is ChildNode)
                    (item as ChildNode).Parent = null;
            }

            // Snapshot taken before Clear so that the single Remove event can still report every
            // removed item.
            ReadOnlyCollection<T> temp = new ReadOnlyCollection<T>(m_pChilds.ToList());
            if (temp.Count > 0)
            {
                m_pChilds.Clear();
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, temp, 0));
            }
        }

        public bool Contains(T item) { return (m_pChilds != null && m_pChilds.Contains(item)); }

        
        public void CopyTo(T[] array, int arrayIndex) 
        {
            // Without a list nothing is copied and the array is unchanged.
            if (m_pChilds != null)
                m_pChilds.CopyTo(array, arrayIndex);
        }

        public bool Remove(T item) 
        {
            if (m_pChilds == null)
                throw new Exception(String.Format("Невозможно удалить элемент {0} в коллекцию, коллекция не создана.", item.ToString()));
            // The index is taken before removal so the notification reports the old position; a
            // missing item is left untouched and false is returned.
            int index = m_pChilds.IndexOf(item);
            if (index < 0)
                return false;
            bool returnVal = m_pChilds.Remove(item);
            // The event is raised before the parent link is cleared, so handlers still see the
            // item attached to this node.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
            if (item is ChildNode)
                (item as ChildNode).Parent = null;
            return returnVal;
        }

        [System.Runtime.InteropServices.DispIdAttribute(-4)]
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // Without a collection an empty enumerator is returned.
            if (m_pChilds != null)
                return m_pChilds.GetEnumerator();
            else
                return Enumerable.Empty<T>().GetEnumerator();
        }

        System.Collections.Generic.IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            // Same rule as the non-generic version: the list's own enumerator, or an empty one.
            if (m_pChilds != null)
                return m_pChilds.GetEnumerator();
            else
                return Enumerable.Empty<T>().GetEnumerator();
        }

        #endregion

        #region IEnumerator

        /// <summary>
        /// Reads the child at the shared index; valid only after MoveNext has returned true.
        /// </summary>
        object System.Collections.IEnumerator.Current { get { return this[index]; } }

        T IEnumerator<T>.Current { get { return this[index]; } }
        /// <summary>
        /// A single shared position is used when the node itself serves as the enumerator.
        /// </summary>
        int index = -1;
        /// <summary>
        /// Advances the shared index. Past the last child it resets to -1 and returns false, so the
        /// next pass starts over. Example: with 3 children, calls yield indices 0, 1, 2, and the
        /// fourth sees 2 == Count-1 and returns false; with no children Count-1 is -1, so the first
        /// call returns false.
        /// </summary>
        public bool MoveNext()
        {
            if (m_pChilds == null)
                return false;
            if (index == this.Count - 1)
            {
                Reset();
                return false;
            }
            index++;
            return true;
        }

        public void Reset()
        {
            index = -1;
        }
        #endregion

        #region IList<T>
        /// <summary>
        /// The setter validates before any change, clears the old item's parent, links the new one,
        /// then raises Replace with the new and old items; assigning an item already in this list
        /// throws, since its parent is set.
        /// </summary>
        public T this[int index]
        {
            get
            {
                if (m_pChilds == null)
                    throw new Exception(String.Format("Невозможно получить элемент с индексом {0} , коллекция не создана.", index.ToString()));
                return m_pChilds[index];
            }
            set
            {
                if (m_pChilds == null)
                    throw new Exception(String.Format("Невозможно установить элемент с индексом {0} , коллекция не создана.", index.ToString()));
                if (value is ChildNode && (value as ChildNode).Parent != null)
                    throw new Exception(String.Format("Невозможно установить элемент с индексом {0}: Элемент уже имеет другого родителя", index.ToString()));
                if (m_pChilds[index] is ChildNode)
                    (m_pChilds[index] as ChildNode).Parent = null;
                T temp = m_pChilds[index];
                m_pChilds[index] = value;
                if (m_pChilds[index] is ChildNode)
                    (m_pChilds[index] as ChildNode).Parent = this;

                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, temp));
            }
        }

        /// <summary>
        /// Unlike Contains, this throws when there is no list instead of returning -1.
        /// </summary>
        public int IndexOf(T item) 
        {
            if (m_pChilds == null)
                throw new Exception(String.Format("Невозможно получить индекс элемента {0} , коллекция не создана.", item.ToString()));
            return m_pChilds.IndexOf(item); 
        }

        /// <summary>
        /// The list's Insert checks the index after the parent check and before the parent is
        /// linked, so a bad index leaves the item unattached; the Add event carries the position.
        /// </summary>
        public void Insert(int index, T item) 
        {
            if (m_pChilds == null)
                throw new Exception(String.Format("Невозможно вставить элемент {0}, коллекция не создана.", item.ToString()));
            if (item is ChildNode && (item as ChildNode).Parent != null)
                throw new Exception(String.Format("Невозможно установить элемент {1} с индексом {0}: Элемент уже имеет другого родителя", index.ToString(),item));
            m_pChilds.Insert(index, item);
            if (item is ChildNode)
                (item as ChildNode).Parent = this;

            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
        }

        /// <summary>
        /// An invalid index throws on the first read before anything changes; the Remove event
        /// carries the removed item and its former index.
        /// </summary>
        public void RemoveAt(int index) 
        {
            if (m_pChilds == null)
                throw new Exception(String.Format("Невозможно удалить элемент с индексом {0}, коллекция не создана.", index.ToString()));
            if (m_pChilds[index] is ChildNode)
                (m_pChilds[index] as ChildNode).Parent = null;
            T temp = m_pChilds[index];
            m_pChilds.RemoveAt(index);

            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, temp, index));
        }

        /// <summary>
        /// Переместить значение из одной позиции в другую
        /// </summary>
        /// <param name="oldIndex">Старый индекс</param>
        /// <param name="newIndex">Новый индекс</param>
        public void MoveAt(int oldIndex, int newIndex)
        {
            // Parent links are untouched. Example: children A, B, C and MoveAt(0, 2) remove A to
            // give B, C, then insert at 2 to give B, C, A; newIndex applies to the shortened list.
            T item = m_pChilds[oldIndex];
            m_pChilds.RemoveAt(oldIndex);
            m_pChilds.Insert(newIndex, item);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, item, newIndex, oldIndex));
        }
        #endregion

        #region INotifyCollectionChanged

        /// <summary>
        /// Keeps subscribers out of binary serialization of the node.
        /// </summary>
        [field: NonSerialized()]
        public event NotifyCollectionChangedEventHandler CollectionChanged;
        /// <summary>
        /// Raised synchronously on the calling thread; overrides must call this to reach
        /// subscribers.
        /// </summary>
        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (CollectionChanged != null)
                CollectionChanged(this, e);
        }

        #endregion

        #region IAddRemoveRange

        /// <summary>
        /// Items not of type T are skipped. As in Add, node items get this node as parent and one
        /// that already has a parent throws; failures in handlers are swallowed.
        /// </summary>
        public void AddRange(System.Collections.IEnumerable collection)
        {
            // A first pass validates every item, so a parent conflict throws before anything is
            // added.
            List<T> addlist = new List<T>();
            foreach (object item in collection)
            {
                if (item is T) {
                    if (item is ChildNode && (item as ChildNode).Parent != null)
                        throw new Exception(String.Format("Невозможно установить элемент {0}: Элемент уже имеет другого родителя", item.ToString()));
                    addlist.Add((T) item);
                }
            }
            foreach (T item in addlist)
            {
                m_pChilds.Add(item);
                if (item is ChildNode)
                    (item as ChildNode).Parent = this;
            }
            if (addlist.Count == 0)
                return;
            try
            {
                // One Add event lists every added item without an index.
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, addlist));
            }
            catch (Exception) 
            {
                //do nothing
            }
        }

        /// <summary>
        /// Items not of type T are skipped; items that are not in the list are ignored, yet they
        /// still appear in the Remove event.
        /// </summary>
        public void RemoveRange(System.Collections.IEnumerable collection)
        {
            List<T> removeList = new List<T>();
            foreach (object item in collection)
            {
                if (item is T)
                    removeList.Add((T) item);
            }
            if (collection == null || removeList.Count() == 0)
                return;
            // Items are removed in reverse order of the list; removed nodes lose their parent.
            for (int i = removeList.Count() - 1; i >= 0; i--)
            {
                if (m_pChilds.Remove(removeList[i]) && removeList[i] is ChildNode)
                    (removeList[i] as ChildNode).Parent = null;
            }

            if (removeList.Count == 0)
                return;
            try
            {
                // Handler exceptions are swallowed, as in AddRange.
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removeList));
            }
            catch (Exception) 
            {
                //do nothing
            }
        }

        #endregion

        /// <summary>
        /// Plain list access: unlike the indexer, Set neither updates parent links nor raises
        /// events.
        /// </summary>
        public virtual T Get(int index) 
        {
            return m_pChilds[index];
        }

        public virtual void Set(int index, T item) 
        {
            m_pChilds[index] = item;
        }

        #region IList interface

        public bool IsFixedSize { get { return false; } }
        object System.Collections.IList.this[int index]
        { get {
            // With no list it throws ArgumentOutOfRangeException, naming index for a negative
            // index and count otherwise.
            if (m_pChilds == null)
                throw new ArgumentOutOfRangeException(index < 0 ? "index" : "count", String.Format("Невозможно получить элемент с индексом {0} , коллекция не создана.", index.ToString()));
            return m_pChilds[index]; }
          set
            {
                // Same rules as the typed setter, with the value cast to T.
                if (m_pChilds == null)
                    throw new Exception(String.Format("Невозможно установить элемент с индексом {0} , коллекция не создана.", index.ToString()));
                if (value is ChildNode && (value as ChildNode).Parent != null)
                    throw new Exception(String.Format("Невозможно установить элемент с индексом {0}: Элемент уже имеет другого родителя", index.ToString()));
                if (m_pChilds[index] is ChildNode)
                    (m_pChilds[index] as ChildNode).Parent = null;
                T temp = m_pChilds[index];
                m_pChilds[index] = (T)value;
                if (m_pChilds[index] is ChildNode)
                    (m_pChilds[index] as ChildNode).Parent = this;

                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, temp));
            }
        }

        /// <summary>
        /// Returns the new item's position, the last one, since Add appends.
        /// </summary>
        public int Add(object value)
        {
            Add((T)value);
            return m_pChilds.Count - 1;
        }
        
        /// <summary>
        /// A value of another type reports false rather than throwing.
        /// </summary>
        public bool Contains(object value){ 
            return value is T && m_pChilds != null && m_pChilds.Contains((T)value); 
        }

        /// <summary>
        /// Unlike IndexOf(T), this returns -1 when there is no list.
        /// </summary>
        public int IndexOf(object value)
        {
            if (value is T && m_pChilds != null)
                return m_pChilds.IndexOf((T)value);
            return -1;
        }
        /// <summary>
        /// Casts to T, so a value of another type throws; Remove drops the found flag.
        /// </summary>
        public void Insert(int index, object value) { Insert(index, (T)value); }
        public void Remove(object value) { Remove((T)value); }

        #endregion

        #region ICollection

        public bool IsSynchronized { get { return true; } }
        public object SyncRoot { get { return this; } }
        public void CopyTo(Array array, int index) 
        {
        }
        #endregion

        /// <summary>
        /// Disposes each IDisposable child, then empties the list directly, so no CollectionChanged
        /// event is raised and the children's parent links stay set.
        /// </summary>
        protected override void Dispose(bool disposing)
        {

            if (m_pChilds != null)
            {
                foreach (var item in m_pChilds)
                {
                    if (item is IDisposable)
                    {
                        (item as IDisposable).Dispose();
                    }
                }
                m_pChilds.Clear();
            }
            base.Dispose(disposing);
        }

    }
}

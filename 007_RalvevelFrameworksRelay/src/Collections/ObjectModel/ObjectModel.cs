/*
 * A list of T that wraps a List<T> and reports every add, insert, remove and replace through
 * CollectionChanged. Add, insert and remove also raise a "Count" property change through the base
 * OnPropertyChanged. Each mutation runs the same pipeline: optional coercion, ItemsChanging (which
 * throws InvalidOperationException when ValidateOperation returns a message and otherwise calls
 * the OnItemsChanging hook), the change to content, the OnItemsChanged hook, the CollectionChanged
 * event and the Count notification. Lazily created RelayCommand properties (add, add clone, add
 * new, remove, move up and move down) reuse ValidateOperation in their can-execute checks, so a
 * blocked operation also disables its command. NotifyCollectionStructure<T> uses the
 * OnItemsChanged hook to follow each item's StructureChanged event and re-raise it as its own,
 * with a mode that suppresses those notifications.
 */
using Ralvevel.Frameworks.Relay.ComponentModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Input;
namespace Ralvevel.Frameworks.Relay.Collections.ObjectModel
{
    public class NotifyCollection<T> : NotificationBaseObject, IList<T>, INotifyCollectionChanged, IList
    {
        #region static
        /// <summary>
        /// Built on first use by IncorrectTypeException; afterwards the same exception instance is
        /// thrown by every typed IList member that rejects a value.
        /// </summary>
        private static ArgumentException _IncorrectTypeException;
        protected static string CountString = "Count";
        /// <summary>
        /// Shared zero-length array used as the "nothing" side of an old/new pair;
        /// ValidateOperation treats a pair with both sides empty as no change.
        /// </summary>
        private static readonly T[] EmptyItems = new T[0];
        #endregion

        /// <summary>
        /// Backing store; code that changes it directly bypasses validation, the hooks and every
        /// notification.
        /// </summary>
        protected List<T> content;

        /// <summary>
        /// Capacity only sizes the initial List&lt;T&gt;; the list still grows past it.
        /// </summary>
        public NotifyCollection(int capacity = 8)
        {
            this.content = new List<T>(capacity);
        }


        #region properties
        private static ArgumentException IncorrectTypeException
        {
            get
            {
                if (_IncorrectTypeException == null)
                {
                    _IncorrectTypeException = new ArgumentException("Коллекция поддерживает только значения типа " + (typeof(T).FullName));
                }
                return _IncorrectTypeException;
            }
        }
        #endregion

        #region IList

        /// <summary>
        /// Values that are not T are silently ignored here, while Add, Insert and the indexer
        /// throw; null is never T for the is-check, so null is ignored as well.
        /// </summary>
        void IList.Remove(object value)
        {
            if (value is T)
            {
                this.Remove((T)value);
            }
        }


        /// <summary>
        /// Mirrors the read-only flag, so a read-only collection also reports a fixed size.
        /// </summary>
        bool IList.IsFixedSize
        {
            get { return _IsReadOnly; }
        }

        /// <summary>
        /// Backing delegate for CollectionChanged; the event accessors replace it atomically, and
        /// each mutation tests it so event args are only built when someone listens.
        /// </summary>
        private NotifyCollectionChangedEventHandler _CollectionChanged;

        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)content).CopyTo(array, index);
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return null; }
        }

        /// <summary>
        /// Add always appends, so the new item's index is Count - 1 after the call; for example a
        /// list of 3 items returns 3. Null throws even when T is a reference type, because null
        /// fails the is-check.
        /// </summary>
        int IList.Add(object value)
        {
            if (value is T)
            {
                this.Add((T)value);
                return content.Count - 1;
            }

            throw IncorrectTypeException;
        }

        /// <summary>
        /// Goes straight to the list's non-generic member with no type check, so a value that is
        /// not T yields false here and -1 in IndexOf.
        /// </summary>
        bool IList.Contains(object value)
        {
            return ((IList)content).Contains(value);
        }

        int IList.IndexOf(object value)
        {
            return ((IList)content).IndexOf(value);
        }

        void IList.Insert(int index, object value)
        {
            if (value is T)
            {
                this.Insert(index, (T)value);
            }
            else
            {
                throw IncorrectTypeException;
            }
        }

        /// <summary>
        /// The getter reads content directly; the setter routes through the typed indexer so
        /// coercion, validation and the Replace event apply.
        /// </summary>
        object IList.this[int index]
        {
            get
            {
                return content[index];
            }
            set
            {
                if (value is T)
                {
                    this[index] = (T)value;
                }
                else
                {
                    throw IncorrectTypeException;
                }
            }

        }


        #endregion

        #region IEnumerable
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
        #endregion

        #region IEnumerable<T> membres
        /// <summary>
        /// Hands out the List&lt;T&gt; enumerator, so changing the collection while enumerating
        /// makes the enumerator throw on its next step.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            return this.content.GetEnumerator();
        }
        #endregion

        #region ICollection<T>
        /// <summary>
        /// Returns the coerced item so callers get the instance actually stored. Validation runs
        /// before the list changes, so a rejected add leaves content untouched and raises nothing.
        /// </summary>
        public T AddElement(T item)
        {
            item = this.CoerceAddedItem(item);

            T[] oldItems = NotifyCollection<T>.EmptyItems;
            T[] newItems = new[] { item };

            ItemsChanging(oldItems, newItems);
            this.content.Add(item);
            OnItemsChanged(oldItems, newItems);

            if (this._CollectionChanged != null)
            {
                // These Add args carry no index, unlike the ones Insert raises.
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item));
            }

            OnPropertyChanged(NotifyCollection<T>.CountString);

            return item;
        }

        public void Add(T item)
        {
            this.AddElement(item);
        }


        /// <summary>
        /// Removes from the last index down, one RemoveAt per item, so each item gets its own
        /// validation, hooks, Remove event with its index and Count change, rather than a single
        /// Reset. Going backwards keeps the remaining indices valid; with 3 items the calls are
        /// RemoveAt(2), (1), (0). If validation throws, the first removal fails and nothing is
        /// removed; an empty list raises nothing.
        /// </summary>
        public void Clear()
        {
            int len = this.content.Count;
            for (int i = len - 1; i >= 0; i--)
            {
                this.RemoveAt(i);
            }
        }

        public bool Contains(T item)
        {
            return this.content.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            this.content.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Returns false without validation or events when the item is absent; otherwise removes
        /// it and returns true.
        /// </summary>
        public bool Remove(T item)
        {
            var oldItems = new[] { item };
            var newItems = NotifyCollection<T>.EmptyItems;

            // IndexOf and List.Remove both use default equality and act on the first match, so the
            // index captured here is that of the item actually removed and is reported in the
            // event.
            int index = this.content.IndexOf(item);
            if (index < 0)
            {
                return false;
            }

            ItemsChanging(oldItems, newItems);

            this.content.Remove(item);

            OnItemsChanged(oldItems, newItems);

            if (this._CollectionChanged != null)
            {
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
            }

            OnPropertyChanged(NotifyCollection<T>.CountString);

            return true;
        }
        public int Count
        {
            get { return this.content.Count; }
        }
        /// <summary>
        /// Nothing in this class assigns it, so it stays false unless a subclass sets it; when
        /// true, ValidateOperation rejects any operation that has items on either side.
        /// </summary>
        protected bool _IsReadOnly;
        public bool IsReadOnly
        {
            get { return _IsReadOnly; }
        }

        #endregion
        #region IList<T>
        public int IndexOf(T item)
        {
            return this.content.IndexOf(item);
        }

        /// <summary>
        /// List.Insert rejects an index outside 0..Count only after ItemsChanging and the
        /// OnItemsChanging hook have run.
        /// </summary>
        public void Insert(int index, T item)
        {

            item = this.CoerceAddedItem(item);
            T[] oldItems = NotifyCollection<T>.EmptyItems;
            T[] newItems = new[] { item };

            ItemsChanging(oldItems, newItems);
            this.content.Insert(index, item);
            OnItemsChanged(oldItems, newItems);

            if (this._CollectionChanged != null)
            {
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
            }

            OnPropertyChanged(NotifyCollection<T>.CountString);
        }

        public void RemoveAt(int index)
        {
            // An out-of-range index throws here, before validation or any hook.
            var item = this.content[index];

            var oldItems = new[] { item };
            var newItems = NotifyCollection<T>.EmptyItems;

            ItemsChanging(oldItems, newItems);

            this.content.RemoveAt(index);
            OnItemsChanged(oldItems, newItems);

            if (this._CollectionChanged != null)
            {
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
            }

            OnPropertyChanged(NotifyCollection<T>.CountString);
        }

        public T this[int index]
        {
            get
            {
                return this.content[index];
            }
            // The old value is compared with the incoming value as passed, before coercion; if
            // they are equal nothing runs at all. Count is not raised because a replace does not
            // change it.
            set
            {
                var coercedValue = this.CoerceAddedItem(value);
                var oldValue = this.content[index];
                if (!object.Equals(oldValue, value))
                {
                    var oldItems = new[] { oldValue };
                    var newItems = new[] { coercedValue };

                    ItemsChanging(oldItems, newItems);

                    this.content[index] = coercedValue;

                    OnItemsChanged(oldItems, newItems);
                    if (this._CollectionChanged != null)
                    {
                        OnCollectionChanged(new NotifyCollectionChangedEventArgs(
                            NotifyCollectionChangedAction.Replace, coercedValue, oldValue, index));
                    }
                }
            }
        }

        #endregion
        #region events

        /// <summary>
        /// Возникает при изменении коллекции
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged
        {
            // Lock-free subscribe: combine with a snapshot and publish with CompareExchange,
            // retrying when another thread changed the field in between. The remove accessor and
            // the other events in this document use the same loop.
            add
            {
                var handler = this._CollectionChanged;
                NotifyCollectionChangedEventHandler comparand;
                do
                {
                    comparand = handler;
                    NotifyCollectionChangedEventHandler copy = (NotifyCollectionChangedEventHandler)MulticastDelegate.Combine(comparand, value);
                    handler = Interlocked.CompareExchange<NotifyCollectionChangedEventHandler>(ref this._CollectionChanged, copy, comparand);
                } while (handler != comparand);

            }
            remove
            {
                var disposable = this._CollectionChanged;
                NotifyCollectionChangedEventHandler comparand;
                do
                {
                    comparand = disposable;
                    NotifyCollectionChangedEventHandler copy = (NotifyCollectionChangedEventHandler)MulticastDelegate.Remove(comparand, value);
                    disposable = Interlocked.CompareExchange<NotifyCollectionChangedEventHandler>(ref this._CollectionChanged, copy, comparand);
                } while (disposable != comparand);
            }
        }


        #endregion

        #region методы

        /// <summary>
        /// Thin wrapper over List.Exists; the predicate sees items in list order and the search
        /// stops at the first match.
        /// </summary>
        public bool Exist(Predicate<T> predicate)
        {
            return this.content.Exists(predicate);
        }
        #endregion

        #region команды
        private ICommand _AddCommand = null;
        public ICommand AddCommand
        {
            get
            {
                // Built on first read and cached, so every binding shares one command instance;
                // the other command properties follow the same pattern.
                _AddCommand = _AddCommand ?? (new RelayCommand(param => AddCommandEval(param), param => AddCommandEvalEnabled(param)));

                return _AddCommand;
            }
        }

        private void AddCommandEval(object obj)
        {
            Add((T)obj);
        }

        /// <summary>
        /// Enabled only for a non-null T that ValidateOperation accepts as an addition;
        /// CoerceAddedItem is not applied, so validation sees the raw parameter.
        /// </summary>
        private bool AddCommandEvalEnabled(object obj)
        {
            if (IsValidObject(obj))
            {
                return string.IsNullOrEmpty(ValidateOperation(EmptyItems, new[] { (T)obj }));
            }
            return false;
        }

        private ICommand _AddCloneCommand = null;
        public ICommand AddCloneCommand
        {
            get
            {
                _AddCloneCommand = _AddCloneCommand ?? (new RelayCommand(param => AddCloneCommandEval(param), param => AddCloneCommandEvalEnabled(param)));

                return _AddCloneCommand;
            }
        }

        /// <summary>
        /// Clones the parameter and adds the clone through AddElement, so coercion and
        /// notifications apply, and returns the stored item.
        /// </summary>
        protected virtual T AddCloneCommandEval(object obj)
        {
            var item = (obj as ICloneable).Clone();
            return this.AddElement((T)item);
        }

        /// <summary>
        /// Validation runs on the original parameter, because the clone does not exist until the
        /// command executes.
        /// </summary>
        protected virtual bool AddCloneCommandEvalEnabled(object obj)
        {
            if (obj is ICloneable && IsValidObject(obj))
            {
                return string.IsNullOrEmpty(ValidateOperation(EmptyItems, new[] { (T)obj }));
            }
            return false;
        }

        private ICommand _AddNewCommand = null;
        public ICommand AddNewCommand
        {
            get
            {
                // Can-execute ignores the parameter; the base version is always disabled and does
                // nothing, so a subclass overrides both methods to make it work.
                _AddNewCommand = _AddNewCommand ?? (new RelayCommand(param => this.AddNewCommandEval(param), param => AddNewCommandEvalEnabled()));
                return _AddNewCommand;
            }
        }
        protected virtual void AddNewCommandEval(object param) { }
        protected virtual bool AddNewCommandEvalEnabled()
        {
            return false;
        }

        private ICommand _RemoveCommand = null;
        public ICommand RemoveCommand
        {
            get
            {
                _RemoveCommand = _RemoveCommand ?? (new RelayCommand(param => RemoveCommandEval(param), param => RemoveCommandEvalEnabled(param)));

                return _RemoveCommand;
            }
        }

        private void RemoveCommandEval(object obj)
        {

            // Goes through RemoveAt, so the full removal pipeline and its Remove event with the
            // index run.
            RemoveAt(StructureHelper.GetIndex(this, (T)obj));
        }

        /// <summary>
        /// Enabled only for an item that is present by IsExistObject's rules and whose removal
        /// ValidateOperation accepts.
        /// </summary>
        protected virtual bool RemoveCommandEvalEnabled(object obj)
        {
            if (IsExistObject(obj))
            {
                return string.IsNullOrEmpty(ValidateOperation(new[] { (T)obj }, EmptyItems));
            }
            return false;

        }

        private ICommand _MoveUpCommand = null;
        public ICommand MoveUpCommand
        {
            get
            {
                _MoveUpCommand = _MoveUpCommand ?? (new RelayCommand(param => MoveCommandEval(param, true), param => MoveCommandEvalEnabled(param, true)));

                return _MoveUpCommand;
            }
        }

        private ICommand _MoveDownCommand = null;
        public ICommand MoveDownCommand
        {
            get
            {
                _MoveDownCommand = _MoveDownCommand ?? (new RelayCommand(param => MoveCommandEval(param, false), param => MoveCommandEvalEnabled(param, false)));

                return _MoveDownCommand;
            }
        }


        /// <summary>
        /// The new index is that of the nearest neighbour in the chosen direction. With [A,B,C],
        /// moving C up gives neighbour B at 1, so OnMove(C,2,1) yields [A,C,B]. Moving A down gives
        /// neighbour B at 1, and removing index 0 and then inserting at 1 yields [B,A,C].
        /// </summary>
        private void MoveCommandEval(object obj, bool upside)
        {
            var target = (T)obj;
            OnMove(target, StructureHelper.GetIndex(this, target)
                , StructureHelper.GetIndex(this, GetElementSiblingCollection(target, upside).First()));
        }

        /// <summary>
        /// Both sides are EmptyItems, so the base ValidateOperation allows a move even when
        /// read-only, and NotifyCollectionStructure's hook only raises StructureChanged without
        /// resubscribing. Count does not change, so no Count notification is raised.
        /// </summary>
        private void OnMove(T target, int oldIndex, int newIndex)
        {
            ItemsChanging(EmptyItems, EmptyItems);

            content.RemoveAt(oldIndex);
            content.Insert(newIndex, target);

            OnItemsChanged(EmptyItems, EmptyItems);

            OnCollectionChanged(_CollectionChanged == null ? null : new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, target, newIndex, oldIndex));
        }

        /// <summary>
        /// The first item has no neighbour above and the last none below, so those moves are
        /// disabled.
        /// </summary>
        private bool MoveCommandEvalEnabled(object obj, bool upside)
        {
            return IsExistObject(obj) && GetElementSiblingCollection((T)obj, upside).Any();
        }

        /// <summary>
        /// Returns the items before context (upside) or after it (downwards), ordered from nearest
        /// to farthest. Matching uses Equals for value types and reference identity otherwise. If
        /// context is absent, TakeWhile keeps every item. Subclasses may override it to limit which
        /// items count as neighbours.
        /// </summary>
        protected virtual IEnumerable<T> GetElementSiblingCollection(T context, bool upside)
        {
            return (upside ? this : this.Reverse()).TakeWhile(x => x is ValueType ? !object.Equals(x, context) : !object.ReferenceEquals(x, context)).Reverse();
        }
        #endregion

        #region private методы



        /// <summary>
        /// Hook applied by AddElement, Insert and the indexer setter before validation; the base
        /// returns the item unchanged.
        /// </summary>
        protected virtual T CoerceAddedItem(T item)
        {
            return item;
        }

        /// <summary>
        /// Null is rejected even when T would accept it.
        /// </summary>
        private static bool IsValidObject(object obj)
        {
            return obj != null && obj is T;
        }

        /// <summary>
        /// Value types are found by equality, reference types only by identity, so an equal but
        /// distinct instance counts as absent.
        /// </summary>
        private bool IsExistObject(object obj)
        {
            if (IsValidObject(obj))
            {
                if (obj is ValueType)
                {
                    return this.Contains((T)obj);
                }
                else
                {
                    return this.Exist(x => object.ReferenceEquals(obj, x));
                }
            }
            return false;
        }
        /// <summary>
        /// A null or empty result means allowed. The same result both throws in ItemsChanging and
        /// disables commands, so an override changes both together.
        /// </summary>
        protected virtual string ValidateOperation(T[] oldItems, T[] newItems)
        {
            return _IsReadOnly && (newItems.Length > 0 || oldItems.Length > 0)
                    ? "Коллекция доступна только для чтения" : null;
        }

        private void ItemsChanging(T[] oldItems, T[] newItems)
        {
            var strValidation = ValidateOperation(oldItems, newItems);
            if (!string.IsNullOrEmpty(strValidation))
            {
                throw new InvalidOperationException(strValidation);
            }
            OnItemsChanging(oldItems, newItems);
        }

        protected virtual void OnItemsChanging(T[] oldItems, T[] newItems) { }

        protected virtual void OnItemsChanged(T[] oldItems, T[] newItems)
        {
        }

        protected void OnCollectionChanged(NotifyCollectionChangedEventArgs args)
        {
            if (_CollectionChanged != null)
            {
                _CollectionChanged(this, args);
            }
        }
        #endregion
    }
}

namespace Ralvevel.Frameworks.Relay.Collections.ObjectModel
{
    /// <summary>
    /// Constructor default capacity is 0, unlike the base default of 8.
    /// </summary>
    public class NotifyCollectionStructure<T> : NotifyCollection<T>, IStructure
       where T : IStructure
    {

        public NotifyCollectionStructure(int capacity = 0)
            : base(capacity)
        {
        }

        /// <summary>
        /// _MuteEvent is set while InvokeMuteAction runs; _MuteInvoke records that a
        /// StructureChanged was suppressed during that time.
        /// </summary>
        private bool _MuteEvent = false;
        private bool _MuteInvoke = false;
        private EventHandler _StructureChanged;

        public event EventHandler StructureChanged
        {
            add
            {
                var handler = this._StructureChanged;
                EventHandler comparand;
                do
                {
                    comparand = handler;
                    EventHandler copy = (EventHandler)MulticastDelegate.Combine(comparand, value);
                    handler = Interlocked.CompareExchange<EventHandler>(ref this._StructureChanged, copy, comparand);
                } while (handler != comparand);
            }
            remove
            {
                var disposable = this._StructureChanged;
                EventHandler comparand;
                do
                {
                    comparand = disposable;
                    EventHandler copy = (EventHandler)MulticastDelegate.Remove(comparand, value);
                    disposable = Interlocked.CompareExchange<EventHandler>(ref this._StructureChanged, copy, comparand);
                } while (disposable != comparand);
            }
        }

        /// <summary>
        /// Unsubscribes from removed items and subscribes to added ones before raising, so the
        /// collection follows only current items. An item added twice is subscribed twice, and
        /// removing it once drops one subscription.
        /// </summary>
        protected override void OnItemsChanged(T[] oldItems, T[] newItems)
        {
            base.OnItemsChanged(oldItems, newItems);
            Array.ForEach(oldItems, x => x.StructureChanged -= Item_StructureChanged);
            Array.ForEach(newItems, x => x.StructureChanged += Item_StructureChanged);
            OnStructureChanged();
        }

        /// <summary>
        /// Raises StructureChanged only when the base SetPropertyValue returns true.
        /// </summary>
        protected bool SetStructureProperty<T1>(String propertyExpression, T1 value, ref T1 field)
        {
            if (SetPropertyValue(propertyExpression, value, ref field))
            {
                OnStructureChanged();
                return true;
            }
            return false;
        }

        void Item_StructureChanged(object sender, EventArgs e)
        {
            OnStructureChanged();
        }


        /// <summary>
        /// Runs the action with StructureChanged suppressed and returns _MuteInvoke, which a
        /// suppressed OnStructureChanged sets and only an unmuted one clears; raising the event
        /// afterwards is left to the caller.
        /// </summary>
        protected bool InvokeMuteAction(Action action)
        {
            _MuteEvent = true;
            try
            {
                action();
            }
            finally
            {
                _MuteEvent = false;
            }

            return _MuteInvoke;
        }

        /// <summary>
        /// While muted, this only records the notification; otherwise it clears the record and
        /// raises the event.
        /// </summary>
        protected void OnStructureChanged()
        {
            if (_MuteEvent)
            {
                _MuteInvoke = true;
            }
            else
            {
                _MuteInvoke = false;
                if (_StructureChanged != null)
                {
                    _StructureChanged.Invoke(this, new EventArgs());
                }
            }
        }
    }
}

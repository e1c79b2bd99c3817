using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace RetBase.NotifyPropertyChanged
{
    /// <summary>
    /// ObservableCollection, которая добавляет и удаляет набор элементов одним событием Reset
    /// (вместо события на каждый элемент)
    /// </summary>
    public class ObservableCollectionEx<T> : ObservableCollection<T>, IAddRemoveRange
    {
        public ObservableCollectionEx()
        {
        }

        public ObservableCollectionEx(IEnumerable<T> collection)
            : base(collection)
        {
        }

        /// <summary>
        /// Элементы не типа T пропускаются
        /// </summary>
        public void AddRange(IEnumerable collection)
        {
            // копия: collection может быть этой же коллекцией
            List<T> items = collection.OfType<T>().ToList();
            if (items.Count == 0)
                return;
            CheckReentrancy();
            foreach (T item in items)
                Items.Add(item);
            RaiseRangeChanged();
        }

        public void RemoveRange(IEnumerable collection)
        {
            List<T> items = collection.OfType<T>().ToList();
            if (items.Count == 0)
                return;
            CheckReentrancy();
            bool removed = false;
            foreach (T item in items)
                removed |= Items.Remove(item);
            if (removed)
                RaiseRangeChanged();
        }

        private void RaiseRangeChanged()
        {
            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}

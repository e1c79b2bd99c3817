/*
 * Keeps a notifying list of CharacteristicGroupItem entries, each pairing a characteristic
 * container with a selection flag, and remembers selections across rebuilds in a set of container
 * Ids. Update reconciles the list with a new container list: it keeps the common prefix, removes
 * the rest while recording their Ids where needed, then appends the new containers with a
 * selection derived from the remembered Ids. The static InvertSelection flag, true by default,
 * sets the default: when true, new items start selected and remembered Ids mark deselected ones.
 * GetActiveItems then returns the containers of the selected items.
 */
namespace Ralvevel.Frameworks.Relay.Models.Characteristics
{
    using System;
    using System.ComponentModel;
    using System.Collections.Generic;
    using Ralvevel.Frameworks.Relay.ComponentModel;
    using Ralvevel.Frameworks.Relay.Collections.ObjectModel;
    using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers;

    /// <summary>
    /// Providing for an element of the characteristic group.
    /// </summary>
    [TypeConverter(typeof(CharacteristicGroupTypeConverter))]
    public class CharacteristicGroup : NotifyCollectionStructure<CharacteristicGroupItem>, ICloneable
    {
        /// <summary>
        ///     Инициализирует параметры класса по умолчанию.
        /// </summary>
        public CharacteristicGroup() : this(0) { }

        /// <summary>
        /// Creates a collection with the specified capacity.
        /// </summary>
        /// <param name="capacity">Capacity collection.</param>
        public CharacteristicGroup(int capacity = 0): this(null, capacity) { }

        /// <summary>
        /// Holds the Ids of containers whose selection differs from the default while they are
        /// absent from the list. Update adds Ids on removal and consumes them on re-adding.
        /// </summary>
        private readonly HashSet<string> _SelectedHash = new HashSet<string>();

        /// <summary>
        /// Creates a collection with the specified capacity.
        /// </summary>
        /// <param name="selectedItems">Элементы выделенные в списке.</param>
        /// <param name="capacity">Capacity collection.</param>
        public CharacteristicGroup(IList<string> selectedItems, int capacity = 0)
            : base(capacity)
        {
            // A null list gives an empty set. Passed Ids are read through InvertSelection like any
            // other remembered Id, so with the default true they start out deselected.
            _SelectedHash = selectedItems == null ? new HashSet<string>() : new HashSet<string>(selectedItems);
        }


        #region ICloneable

        ///<inherited/>
        public object Clone()
        {
            int count = Count;
            // Each item is cloned into a group sized to the current count. The remembered-Id set
            // is not passed on, so the clone starts with an empty one.
            CharacteristicGroup result = new CharacteristicGroup(count);

            for (int i = 0; i < count; i++) result.Add(this[i].Clone() as CharacteristicGroupItem);

            return result;
        }
        #endregion //ICloneable

        #region METHODS

        /// <summary>
        /// Возвращает элементы групы прошедшие отсев.
        /// </summary>
        /// <returns></returns>
        public List<ICharacteristicDefendContainer> GetActiveItems()
        {
            var result = new List<ICharacteristicDefendContainer>();
            int l = Count;
            for (int i = 0; i < l; i++)
            {
                var item = this[i];
                // Only selected items contribute, in list order. A selected item whose container
                // is null adds a null entry.
                if (item.IsSelected)
                     result.Add(item.Container);
            }
            return result;

        }

        /// <summary>
        /// Обеспечивает заполнение элементов коллекции.
        /// </summary>
        /// <param name="items">Элементы контейнеры характеристики.</param>
        public void Update(IList<ICharacteristicDefendContainer> items)
        {
            InvokeMuteAction(() =>
            {
                // A null list counts as empty, so every current item is removed.
                items = items ?? new ICharacteristicDefendContainer[0];

                int counter = 0;
                int length = Count;

                int l = items.Count;
                if (length > 0)
                {
                    // Keeps the longest prefix in which the containers are the same references.
                    // For example, current [A,B,C] and new [A,D] give counter 1.
                    while (counter < length && counter < l && this[counter].Container == items[counter])
                        counter++;

                    // Removes every item past the prefix. The index stays at counter because each
                    // RemoveAt shifts the tail down, so B and then C are taken from position 1.
                    for (int i = counter; i < length; i++)
                    {
                        var current = this[counter];
                        // With InvertSelection true, a removed item that was deselected has its Id
                        // remembered. A removed item that was selected simply returns to the
                        // default later.
                        if (InvertSelection ^ current.IsSelected)
                            if (current.Container != null)
                                _SelectedHash.Add(current.Container.Id);

                        RemoveAt(counter);
                    }
                }

                // Appends the remaining new containers. In the example, D comes in selected unless
                // its Id was remembered.
                for (int i = counter; i < l; i++)
                {
                    var current = items[i];
                    string id = current.Id;

                    bool isSelected = InvertSelection ^ _SelectedHash.Contains(id);
                    // A remembered Id is dropped once it has produced a non-default item, so the
                    // set only ever holds Ids that are not in the list.
                    if (InvertSelection ^ isSelected)
                        _SelectedHash.Remove(id);

                    Add(new CharacteristicGroupItem(current, isSelected));
                }
            });
            // Raised once, after the muted edits, even when the list did not change.
            OnStructureChanged();
        }
        #region FIELDS

        /// <summary>
        /// Invert value.
        /// </summary>
        public static bool InvertSelection = true;

        #endregion //FIELDS

        #endregion //METHODS
    }
}

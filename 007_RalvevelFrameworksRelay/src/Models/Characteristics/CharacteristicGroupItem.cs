/*
 * Pairs a characteristic container with a selection flag. While the item is selected, it listens
 * to the container's formula-change and tolerance ValueOutChanged events and turns either into its
 * own structure-changed notification. The wiring follows IsSelected: the constructor applies it
 * for the initial value, and the setter re-applies it when the value changes. Equality compares
 * the container reference and the flag, while the hash uses the container alone.
 */
using System;

namespace Ralvevel.Frameworks.Relay.Models.Characteristics
{
    using Ralvevel.Frameworks.Relay.ComponentModel;
    using Ralvevel.Frameworks.Relay.Structure.Nodable;
    using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers;

    /// <summary>
    /// Providing for an element of the characteristic group.
    /// </summary>
    public sealed class CharacteristicGroupItem : NotificationBaseStructure, ICloneable
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="CharacteristicGroupItem"/> class.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="isSelected">if set to <c>true</c> [is selected].</param>
        public CharacteristicGroupItem(ICharacteristicDefendContainer container, bool isSelected = false)
        {
            _Container  = container;
            _IsSelected = isSelected;

            // Runs even for a false start value. In that case it only detaches handlers, so a new
            // unselected item stays unsubscribed.
            OnIsSelectedChanged();
        }

        #region BASE PROPERTY

        private bool _IsSelected;

        /// <summary>
        ///     Признак выбора элемента группы.
        /// </summary>
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                // Re-wiring depends on SetStructureProperty returning true only for a new value.
                // Otherwise the same handlers would be attached a second time.
                if (this.SetStructureProperty(nameof(IsSelected), value, ref _IsSelected))
                    OnIsSelectedChanged();
            }
        }

        /// <summary>
        ///     Gets the container.
        /// </summary>
        public ICharacteristicDefendContainer Container { get { return _Container; } }
        /// <summary>
        /// Has no setter, so the subscriptions always target the container given to the
        /// constructor.
        /// </summary>
        private ICharacteristicDefendContainer _Container;

        #endregion //BASE PROPERTY

        private void OnIsSelectedChanged()
        {
            // With a null container the flag still changes, but nothing is subscribed.
            if (_Container != null)
            {
                if (_IsSelected)
                {
                    // Characteristic and its Tolerance are dereferenced without checks, so a
                    // non-null container must provide both.
                    _Container.Characteristic.CharacterisFormulaChanged += ContainerDependency_Changed;
                    _Container.Characteristic.Tolerance.ValueOutChanged += ContainerDependency_ValueOutChanged;
                }
                else
                {
                    _Container.Characteristic.CharacterisFormulaChanged -= ContainerDependency_Changed;
                    _Container.Characteristic.Tolerance.ValueOutChanged -= ContainerDependency_ValueOutChanged;
                }
            }
        }
        /// <summary>
        /// Both handlers ignore their arguments and forward only a structure change.
        /// </summary>
        private void ContainerDependency_Changed(object sender, EventArgs e) { OnStructureChanged(); }

        private void ContainerDependency_ValueOutChanged(object sender, ValueOutArgs e) { OnStructureChanged(); }

        #region ICloneable

        /// <summary>
        ///     Создание копии элемента.
        /// </summary>
        public object Clone() { return new CharacteristicGroupItem(_Container, _IsSelected); }

        #endregion //ICloneable

        #region EQUALS/HASH

        ///<inherited/>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(obj, null))
                return false;
            if (ReferenceEquals(obj, this))
                return true;

            CharacteristicGroupItem other = obj as CharacteristicGroupItem;
            if (other == null)
                return false;

            // The container is compared by reference. Two items with the same container but
            // different flags are unequal, yet share a hash code.
            return _Container == other._Container && _IsSelected == other._IsSelected;
        }

        ///<inherited/>
        public override int GetHashCode() 
        {
            // Hashes the container alone, which stays consistent with Equals; a null container
            // hashes to zero.
            return _Container == null ? 0 : _Container.GetHashCode();
        }
        #endregion //EQUALS/HASH
    }
}

namespace Ralvevel.Frameworks.Relay.Models.Characteristics
{
    using ComponentModel;
    using Ralvevel.Frameworks.Relay.Models.Ranges;
    using Enums;
    using Structure.Nodable;
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Composition;

    /// <summary>
    /// Базовая часть дифференцирования характеристик<para/>
    /// - класс производит дифференцирование характеристик релейных защит.
    /// </summary>
    [Export(typeof(Node))]
    [TypeConverter(typeof(CharacteristicItemTypeConverter))]
    public sealed class CharacteristicItem : EnumItem
    {
        #region CONSTRUCTORS
        /// <summary>
        /// Initializes a new instance of the <see cref="CharacteristicItem"/> class.
        /// </summary>
        /// <param name="isMax">if set to <c>true</c> [is maximum].</param>
        /// <returns></returns>
        static public CharacteristicItem GetIndependent(bool isMax = true)
        {
            // The id gets a "Max" or "Min" suffix, e.g. "IndependentMax".
            string id = "Independent" + (isMax ? "Max" : "Min");

            LocalString description = BaseLocalization.Characteristic.Independent();

            CharacteristicItemDataCollection itemCollection = new CharacteristicItemDataCollection();
            // A null diapason together with the expression "{T}" makes a single formula piece.
            itemCollection.Add(new CharacteristicItemData(null, "{T}"));

            return new CharacteristicItem(id, description, null, itemCollection, false, isMax);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CharacteristicItem"/> class.
        /// </summary>
        /// <param name="isMax">if set to <c>true</c> [is maximum].</param>
        /// <param name="id">The identifier.</param>
        /// <param name="tag">The postfix.</param>
        static public CharacteristicItem GetUser(bool isMax = true, string id = "User", string tag = "")
        {
            // tempPostFix, with its leading space, only goes into the description; the id uses the
            // raw postfix, e.g. "UserMaxA".
            string tempPostFix = string.IsNullOrEmpty(tag) ? "" : " " + tag;

            string tempId = id + (isMax ? "Max" : "Min") + tag;

            // The "{0}" template keeps the base User text and appends the postfix.
            LocalString description = BaseLocalization.Characteristic.User().Copy("{0}" + tempPostFix);

            CharacteristicItemDataCollection itemCollection = new CharacteristicItemDataCollection();
            itemCollection.Add(new CharacteristicItemData(null, "{T}"));

            return new CharacteristicItem(tempId, description, null, itemCollection, true, isMax);
        }        

        /// <summary>
        /// Initializes a new instance of the <see cref="CharacteristicItem"/> class.
        /// </summary>
        public CharacteristicItem()
            : this(null)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CharacteristicItem"/> class.
        /// </summary>
        /// <param name="id">Идентификатор.</param>
        /// <param name="description">Описание.</param>
        /// <param name="descriptionExtended">Расширенное описание.</param>
        /// <param name="formula">The formula.</param>
        /// <param name="isEditable">if set to <c>true</c> [is editable].</param>
        /// <param name="isMax">if set to <c>true</c> [is maximum].</param>
        public CharacteristicItem(string id, LocalString description = null, LocalString descriptionExtended = null, string formula = "{T}", bool isEditable = false, bool isMax = true)
            : this(id, description, descriptionExtended, GetFormulaCollection(formula), isEditable, isMax)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CharacteristicItem"/> class.
        /// </summary>
        /// <param name="id">Идентификатор.</param>
        /// <param name="description">Описание.</param>
        /// <param name="descriptionExtended">Расширенное описание.</param>
        /// <param name="items">Коллекция формулировок.</param>
        /// <param name="isMax">if set to <c>true</c> [is maximum].</param>
        /// <param name="isEditable">if set to <c>true</c> [is editable].</param>
        public CharacteristicItem(string id, LocalString description, LocalString descriptionExtended, CharacteristicItemDataCollection items, bool isEditable, bool isMax)
            : this(id, description, descriptionExtended, isEditable, isMax)
        {
            // Items are set before the listener is attached, so building the object fires no
            // change notice from its own description.
            UpdateItems(items);

            AttachListeners();
        }

        /// <summary>
        /// Initialized here so that Items is never null, even before UpdateItems runs.
        /// </summary>
        private CharacteristicItemDataCollection _Items = new CharacteristicItemDataCollection();
        private CharacteristicItem(string id, LocalString description, LocalString descriptionExtended, bool isEditable, bool isMax)
            : base(id, description ?? BaseLocalization.Characteristic.Base(), descriptionExtended)
        {
            _IsMax      = isMax;
            _IsEditable = isEditable;
        }

        ///<inherited/>
        public override object Clone() { return Copy(); }
        #endregion //CONSTRUCTORS

        #region PROPERTIES

        private bool _IsMax;

        /// <summary>
        /// Признак того что дифференцированная характеристика является максимальной на диаграмме (Если нет то минимальная).
        /// </summary>
        public bool IsMax
        {
            get { return _IsMax; }
            // IsMax counts as a structural change, although Equals does not compare it.
            set { if (this.SetPropertyValue(nameof(IsMax), value, ref _IsMax)) OnStructureChanged(); }
        }

        private bool _IsEditable;
        /// <summary>
        /// Признак того, что имя характеристики можно отредактировать.
        /// </summary>
        public bool IsEditable
        {
            get { return _IsEditable; }
            set { if (this.SetPropertyValue(nameof(IsEditable), value, ref _IsEditable)) OnStructureChanged(); }
        }

        /// <summary>
        /// Формулировки характеристики.
        /// </summary>
        public CharacteristicItemDataCollection Items
        {
            get { return _Items; }
            set
            {
                // A null assignment is replaced with an empty collection, so Items never becomes
                // null.
                value = value ?? new CharacteristicItemDataCollection();
                if (!Equals(_Items, value))
                {
                    UpdateItems(value);
                    OnPropertyChanged(nameof(Items));

                    OnStructureChanged();
                }
            }
        }
        #endregion //PROPERTIES

        #region METHODS
        /// <summary>
        /// Attaches the listeners.
        /// </summary>
        private void AttachListeners()
        {
            PropertyChanged += CharacteristicItem_PropertyChanged;
        }

        /// <summary>
        /// Updates the items.
        /// </summary>
        /// <param name="value">The value.</param>
        private void UpdateItems(CharacteristicItemDataCollection value)
        {
            // Moves the change handler from the old collection to the new one, replacing null with
            // an empty collection.
            StructureHelper.SetValue(ref _Items, Items_StructureChanged, value, v => v ?? new CharacteristicItemDataCollection());
        }

        /// <summary>
        /// Gets the formula collection.
        /// </summary>
        /// <param name="formula">The formula.</param>
        /// <returns></returns>
        private static CharacteristicItemDataCollection GetFormulaCollection(string formula)
        {
            CharacteristicItemDataCollection result = new CharacteristicItemDataCollection();
            if (!string.IsNullOrEmpty(formula))
            {
                // The format is pieces split by '|', each written "range#expr"; without '#' the
                // piece covers the full range.
                string[] items = formula.Split('|');

                int l = items.Length;
                for (int i = 0; i < l; i++)
                {
                    string item = items[i];
                    int index = item.IndexOf('#');
                    // A piece that starts with '#' gets a null range and is dropped, as are pieces
                    // with a blank expression or a range string that cannot be read.
                    Range range = index == 0 ? null : index > 0 ? RangeTypeConverter.FromString(item.Substring(0, index)) : Range.Full();
                    string expr = item.Substring(index + 1);
                    if (range != null && !string.IsNullOrWhiteSpace(expr))
                        result.Add(new CharacteristicItemData(range, expr));
                }
            }
            return result;
        }

        /// <summary>
        /// Makes the copy of this instance.
        /// </summary>
        /// <returns></returns>
        public CharacteristicItem Copy() { return new CharacteristicItem(Id, LocalDescription.Copy(), LocalDescriptionExtended.Copy(), _Items.Copy(), _IsEditable, _IsMax); }

        #endregion //METHODS

        #region EVENT HANDLERS

        private void CharacteristicItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Description changes are passed on as structure changes, so the owner knows to
                // save again.
                case "LocalDescription":
                case "LocalDescriptionExtended":
                    OnStructureChanged();
                    break;
            }
        }

        /// <summary>
        /// Items the structure changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void Items_StructureChanged(object sender, EventArgs e) { OnStructureChanged(); }
        #endregion //EVENT HANDLERS

        #region EQUALS

        /// <inherited/>
        public override bool Equals(object obj)
        {
            var other = obj as CharacteristicItem;
            if (ReferenceEquals(other, null))
                return false;
            if (ReferenceEquals(other, this))
                return true;

            // Compares id, editability, both descriptions and items one by one in order; IsMax is
            // not compared.
            if (EqualsHelper.Equals(other.Id, Id))
                if (EqualsHelper.Equals(other._IsEditable, _IsEditable))
                    if (EqualsHelper.Equals(other.LocalDescription, LocalDescription))
                        if (EqualsHelper.Equals(other.LocalDescriptionExtended, LocalDescriptionExtended))
                        {
                            int count = _Items.Count;
                            if (count == other._Items.Count)
                            {
                                for (int i = 0; i < count; i++)
                                    if (!EqualsHelper.IsEqualsUniversal(_Items[i], other._Items[i]))
                                        return false;
                                return true;
                            }
                        }
            return false;
        }

        /// <inheritdoc/>
        public override string ToString() { return (Parent == null ? "" : "[parent:" + Parent.Id + "]") + "[" + Id + "][" + IsEditable + "]"; }
        #endregion //EQUALS
    }
}

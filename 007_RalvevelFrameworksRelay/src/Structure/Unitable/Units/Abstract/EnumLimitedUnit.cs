/*
 * Serves as the base for units whose value is chosen from an EnumLimiter list, with a HiddenItems
 * string property that hides some of those items. The hidden list is parsed lazily into _HiddenIds
 * and _InvertHidden. That cache is dropped whenever the list, the limiter's contents or an item's
 * identifier changes, and each time OnValueOutChanged is then raised. Items arrive through
 * SetLimiterItems, which hooks each item's IdentiferChanged event. The limiter's CollectionChanged
 * handler hooks items added later and unhooks items that are removed.
 */
namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract
{
    using Ralvevel.Frameworks.Relay.Models.Enums;
    using Ralvevel.Frameworks.Relay.Structure.Nodable;
    using Ralvevel.Frameworks.Relay.Structure.Unitable.Limiters;
    using Ralvevel.Frameworks.Relay.Structure.Unitable.Properties;
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;

    public abstract class EnumLimitedUnit<T> : Unit<T>
    {
        #region Constructors

        public EnumLimitedUnit(string id
            , LocalString description = null
            , LocalString descriptionExtended = null
            , bool isActive = true
            , T data = default
            , EnumItem[] items = null)
            : base(id
                , isActive: isActive
                , data: data
                , description: description
                , descriptionExtended: descriptionExtended
                )
        {
            // _EnumLimiter is created in InitProperties, which must have run before this line.
            SetLimiterItems(items);
            Init(data);

            // The handler is subscribed only after the initial items and data are set up, so
            // change events raised by those first adds don't reach EnumLimiter_CollectionChanged.
            _EnumLimiter.CollectionChanged += EnumLimiter_CollectionChanged;
        }

        #endregion Constructors

        #region Fields

        static readonly LocalString Localization_EnumLimiter = BaseLocalization.Common.Elements();
        static readonly NodeIdentifer Identifer_HiddenItems = new NodeIdentifer("HiddenItems");
        static readonly LocalString Localization_HiddenItems = BaseLocalization.Common.Hidden();

        protected EnumLimiter _EnumLimiter;

        /// <summary>
        /// When true, _HiddenIds lists the visible items instead of the hidden ones.
        /// </summary>
        bool _InvertHidden;

        /// <summary>
        /// Null means stale; IsHidden and IsHiddenEmpty rebuild it on demand from HiddenItems.
        /// </summary>
        protected HashSet<string> _HiddenIds;
        StringProperty _HiddenItems;

        #endregion Fields

        #region Properties

        public EnumLimiter EnumLimiter { get { return _EnumLimiter; } }

        public StringProperty HiddenItems { get { return _HiddenItems; } }

        #endregion Properties

        #region Methods

        protected override void InitProperties()
        {
            base.InitProperties();

            _EnumLimiter = CreateLimiter(nameof(EnumLimiter), Localization_EnumLimiter);

            _HiddenItems = new StringProperty(Identifer_HiddenItems, Localization_HiddenItems,
                isEditable: true, isEnabled: true, isAutoCoerceValue: false);
            _HiddenItems.ValueOutChanged += HiddenItems_ValueOutChanged;

            AddProperty(_EnumLimiter,
                _HiddenItems
                );
        }

        protected virtual EnumLimiter CreateLimiter(string id, LocalString description)
        {
            return new EnumLimiter(id, description);
        }

        protected override bool IsLazyInit()
        {
            return true;
        }

        protected void SetLimiterItems(params EnumItem[] items)
        {
            if (items != null)
            {
                for (var i = 0; i < items.Length; i++)
                {
                    var limiterItem = items[i];
                    _EnumLimiter.Add(limiterItem);
                    OnLimiterItemAdded(limiterItem);
                }
            }
        }

        protected virtual void OnLimiterItemAdded(Node item)
        {
            item.IdentiferChanged += EnumItem_IdentiferChanged;
        }

        protected virtual void OnLimiterItemRemoved(Node item)
        {
            item.IdentiferChanged -= EnumItem_IdentiferChanged;
        }

        protected bool IsHiddenEmpty()
        {
            if (_HiddenIds == null)
                UpdateHiddenIds();
            // Returns true only when nothing can be hidden. An inverted list never counts as
            // empty.
            return !_InvertHidden && _HiddenIds.Count == 0;
        }

        protected bool IsHidden(Node item)
        {
            if (_HiddenIds == null)
                UpdateHiddenIds();
            // Example: with HiddenItems "!A;B", an item with Id A is visible (true ^ true) and one
            // with Id C is hidden (false ^ true). With "A;B", only A and B are hidden.
            return _HiddenIds.Contains(item?.Id) ^ _InvertHidden;
        }

        private void UpdateHiddenIds()
        {
            var hiddenItems = HiddenItems.ValueOut.Data;
            if (string.IsNullOrEmpty(hiddenItems))
            {
                _InvertHidden = false;
                _HiddenIds = new HashSet<string>();
            }
            else
            {
                // A leading '!' inverts the list, and the rest is split on ';' into Ids, so "!A;B"
                // gives {A, B} inverted.
                _InvertHidden = hiddenItems[0] == '!';
                _HiddenIds = new HashSet<string>(hiddenItems.Substring(_InvertHidden ? 1 : 0).Split(';'));
            }
        }

        #endregion Methods

        #region Handler

        private void EnumLimiter_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Removed items lose the identifier handler and added items gain it, so only items
            // currently in the limiter report Id changes here.
            if (e.OldItems != null)
            {
                var oldItems = e.OldItems;
                for (int i = 0, n = oldItems.Count; i < n; i++)
                {
                    var item = oldItems[i] as Node;
                    if (item != null)
                        OnLimiterItemRemoved(item);
                }
            }
            if (e.NewItems != null)
            {
                var newItems = e.NewItems;
                for (int i = 0, n = newItems.Count; i < n; i++)
                {
                    var item = newItems[i] as Node;
                    if (item != null)
                        OnLimiterItemAdded(item);
                }
            }

            // Drops the hidden cache and raises OnValueOutChanged, so the current value can be
            // evaluated again against the new items.
            _HiddenIds = null;
            OnValueOutChanged();
        }

        private void EnumItem_IdentiferChanged(object sender, NodeIdenfiterChangedArgs e)
        {
            // An Id change affects both hidden-list matching and lookups by Id, so the value is
            // reported as changed.
            OnValueOutChanged();
        }

        private void HiddenItems_ValueOutChanged(object sender, ValueOutArgs e)
        {
            // A new hidden list invalidates the parsed cache before the value is reported as
            // changed.
            _HiddenIds = null;
            OnValueOutChanged();
        }

        #endregion Handler
    }
}

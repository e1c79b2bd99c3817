/*
 * Holds a collection of enum items limited to the items of the unit's limiter, and keeps the
 * limiter items' IsSelected and IsHidden flags in step with that collection. Data set on the unit
 * is coerced by ConvertToExistItems to the limiter's own item instances. The value-out path also
 * drops hidden items, rejects unknown ids, and then pushes the selection onto the limiter through
 * SetIsSelected. In the other direction, each limiter item's IsSelectedChanged event adds the item
 * to Data or removes it, and the _SetIsSelectedEval flag stops that handler from reacting to
 * changes that SetIsSelected makes itself.
 */
using Ralvevel.Frameworks.Relay.Models.Enums;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract;
using System;
using System.ComponentModel.Composition;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic
{
    /// <summary>
    ///     Class that implements a unit that stores a free enum collection unit.
    /// </summary>
    [Export(typeof(Node))]
    public class EnumCollectionUnit : EnumLimitedUnit<EnumCollection>
    {
        #region Ctors

        public EnumCollectionUnit() : this(null) { }

        /// <summary>
        /// A null data argument becomes an empty collection, so the base receives an empty
        /// collection rather than null.
        /// </summary>
        public EnumCollectionUnit(string id, LocalString description = null, LocalString descriptionExtended = null, bool isActive = true, EnumCollection data = null, EnumItem[] items = null) :
            base(id, description ?? BaseLocalization.Unit.EnumCollection(), descriptionExtended, isActive, data ?? new EnumCollection(), items)
        {
            //Do nothing
        }

        #endregion

        #region Protected Method

        /// <summary>
        /// When data is set, items whose id is not in the limiter are kept as given. Hidden items
        /// are not filtered and the selection flags are not touched.
        /// </summary>
        protected override EnumCollection CoerceSetData(EnumCollection value)
        {
            return ConvertToExistItems(value);
        }

        /// <summary>
        /// There are three outcomes. A null conversion (null data or an id missing from the
        /// limiter) becomes an empty collection carrying the existing error or
        /// SelectedNodeError.Default. A rebuilt collection is wrapped in a new Out with the
        /// original error. An unchanged instance passes the original valueOut on.
        /// </summary>
        protected override IOut<EnumCollection> GetCoercedValue(IOut<EnumCollection> valueOut)
        {
            var value = valueOut.Data;
            var convertedValue = ConvertToExistItems(value, true);
            if (convertedValue == null)
                return base.GetCoercedValue(new Out<EnumCollection>(new EnumCollection(), valueOut.Error ?? SelectedNodeError.Default));
            else
            {
                if (!ReferenceEquals(convertedValue, value))
                    return base.GetCoercedValue(new Out<EnumCollection>(convertedValue, valueOut.Error));
                else
                    return base.GetCoercedValue(valueOut);
            }
        }

        protected override bool HasDefaultValueData()
        {
            return true;
        }

        #endregion

        #region Private Methods

        /// <summary>
        ///     Convert an collection data to a value with the limiter items.
        ///     If any item has not found in limiter then will be remove an return null.
        /// </summary>
        /// <param name="data">Data to analyze</param>
        /// <param name="valueOutMode">
        ///     If is true, then will be return null if not found any value, and also will be set the IsSelected property.
        /// </param>
        /// <returns>Return a item of limiter collection if found, else null or a empty data depending of valueOutMode.</returns>
        private EnumCollection ConvertToExistItems(EnumCollection data, bool valueOutMode = false)
        {
            if (data == null)
                data = valueOutMode ? null : new EnumCollection();
            else
            {
                if (data.Count > 0)
                {
                    _HiddenIds = null;
                    var count = data.Count;
                    for (int i = 0; i < count; i++)
                    {
                        EnumItem item = data[i];
                        // The scan stops at the first item that is not the limiter's own instance
                        // for its id, or that is hidden in value-out mode. Only then is a new
                        // collection built, so data already made of limiter instances comes back
                        // as the same object, which GetCoercedValue detects by reference.
                        if (!ReferenceEquals(item, _EnumLimiter[item.Id]) || (valueOutMode && IsHidden(item)))
                        {
                            var dataTemp = new EnumCollection();
                            // Example in value-out mode: data holds limiter item A, a copy of B
                            // and a hidden C, and the rebuild yields A and the limiter's B. If any
                            // visible id is missing from the limiter the result is null. Outside
                            // value-out mode the unmatched item is kept as it is.
                            for (int j = 0; j < count; j++)
                            {
                                item = data[j];
                                if (valueOutMode && IsHidden(item))
                                    continue;
                                else
                                {
                                    var itemToSet = _EnumLimiter[item.Id] as EnumItem;
                                    if (valueOutMode && itemToSet == null)
                                    {
                                        dataTemp = null;
                                        break;
                                    }
                                    else
                                        dataTemp.Add(itemToSet ?? item);
                                }
                            }
                            data = dataTemp;
                            break;
                        }
                    }
                }
            }

            // The selection is synced even when data ended up null, which clears IsSelected on
            // every limiter item.
            if (valueOutMode)
                SetIsSelected(data);

            return data;
        }

        private bool _SetIsSelectedEval;
        private void SetIsSelected(EnumCollection data)
        {
            // The flag stays raised for the whole loop so that EnumItem_IsSelectedChanged does not
            // write these changes back into Data.
            _SetIsSelectedEval = true;
            var count = _EnumLimiter.Count;
            var hasData = data != null && data.Count > 0;
            for (int i = 0; i < count; i++)
            {
                var item = _EnumLimiter[i] as EnumItem;
                var isHidden = IsHidden(item);
                // An item counts as selected only when it is in data and not hidden. IsSelected is
                // assigned only when it changes, while IsHidden is always assigned.
                var isSelected = hasData && data.Contains(item) && !isHidden;
                if (item.IsSelected != isSelected)
                    item.IsSelected = isSelected;
                item.IsHidden = isHidden;
            }
            _SetIsSelectedEval = false;
        }

        protected override void OnLimiterItemAdded(Node item)
        {
            // Subscribing on add and unsubscribing on remove means a removed item no longer
            // updates Data.
            base.OnLimiterItemAdded(item);
            (item as EnumItem).IsSelectedChanged += EnumItem_IsSelectedChanged;
        }

        protected override void OnLimiterItemRemoved(Node item)
        {
            base.OnLimiterItemRemoved(item);
            (item as EnumItem).IsSelectedChanged -= EnumItem_IsSelectedChanged;
        }

        private void EnumItem_IsSelectedChanged(object sender, EventArgs e)
        {
            if (!_SetIsSelectedEval)
            {
                var enumItem = sender as EnumItem;
                // Selecting a visible item adds it to Data. Deselecting it, or any selection
                // change on a hidden item, removes it.
                if (enumItem.IsSelected && !IsHidden(enumItem))
                    Data.Add(enumItem);
                else
                    Data.Remove(enumItem);
            }
        }
        #endregion
    }
}

/*
 * Keeps an enum-style unit's selected item tied to the items held by its limiter, while respecting
 * items that are hidden. CoerceSetData and GetCoercedData swap a value for the limiter's item with
 * the same Id. GetCoercedValue refreshes each item's IsHidden flag, then picks, in order: the
 * matching item, the first visible item, or the limiter's first item marked with an error.
 * OnValueOutChanging moves a hidden Data value to the first visible item, and SetItems fills the
 * limiter and seeds an empty selection.
 */
namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract
{
    using Ralvevel.Frameworks.Relay.Models.Enums;
    using Ralvevel.Frameworks.Relay.Structure.Nodable;
    using System;
    using System.ComponentModel.Composition;

    [Export(typeof(Node))]
    public partial class EnumItemBaseUnit<T> : EnumLimitedUnit<T>
        where T : EnumItem
    {
        #region Constructors

        public EnumItemBaseUnit()
                    : this(null)
        { }

        #endregion Constructors

        #region Methods

        protected override void SetValueObjectData(T value)
        {
            // A null value never reaches the base.
            if (value != null)
                base.SetValueObjectData(value);
        }

        protected override T GetCoercedData(T data)
        {
            // The given object is kept whenever ConvertToExistItem yields null, for example when
            // the object is hidden.
            return ConvertToExistItem(data) ?? data;
        }

        protected override T CoerceSetData(T value)
        {
            return GetCoercedData(value);
        }

        protected override IOut<T> GetCoercedValue(IOut<T> valueOut)
        {
            SetIsHidden();
            var convertedData = ConvertToExistItem(valueOut.Data);

            // The same instance is already the limiter's item, so nothing is replaced.
            if (convertedData != null && object.ReferenceEquals(convertedData, valueOut.Data))
            {
                return base.GetCoercedValue(valueOut);
            }

            // A different instance with the same Id is swapped for the limiter's instance, and the
            // incoming error is kept.
            if (convertedData != null)
            {
                return base.GetCoercedValue(new Out<T>(convertedData, valueOut.Error));
            }

            // A hidden value with no error moves to the first visible item, and the move is
            // reported without an error.
            if (IsHidden(valueOut.Data) && valueOut.Error == null)
            {
                var visibleItem = GetFirstVisible();
                if (visibleItem != null)
                {
                    return base.GetCoercedValue(new Out<T>(visibleItem));
                }
            }

            // As a last resort, the limiter's first item is used even if it is hidden, or default
            // when the limiter is empty; it carries SelectedNodeError.Default unless an error
            // already came in.
            return base.GetCoercedValue(new Out<T>(_EnumLimiter.Count <= 0 ? default(T) : _EnumLimiter[0] as T
                , valueOut.Error ?? SelectedNodeError.Default));
        }

        protected override bool OnValueOutChanging(IOut<T> valueOut)
        {
            // Only values entered as Data are moved. Assigning Data here and returning false
            // replaces this change instead of passing it to the base.
            if (Source == SourceEnum.Data && IsHidden(Data))
            {
                Data = GetFirstVisible();
                return false;
            }
            return base.OnValueOutChanging(valueOut);
        }

        public void SetItems(params T[] items)
        {
            SetLimiterItems(items);
            // Data is seeded only when nothing is selected yet; an empty array seeds default.
            if (items != null && Data == null)
                Data = items.Length != 0 ? items[0] : default(T);
        }

        protected virtual T ConvertToExistItem(T data)
        {
            return data != null && !IsHidden(data) ? _EnumLimiter[data.Id] as T : default(T);
        }

        private T GetFirstVisible()
        {
            for (int i = 0, n = _EnumLimiter.Count; i < n; i++)
            {
                var limit = _EnumLimiter[i] as T;
                if (limit != null && !IsHidden(limit))
                    return limit;
            }
            return null;
        }

        private void SetIsHidden()
        {
            // Flags are written only when some item can be hidden. With an empty hidden list, the
            // existing flags are left as they are.
            if (!IsHiddenEmpty())
            {
                for (int i = 0, n = _EnumLimiter.Count; i < n; i++)
                {
                    var item = _EnumLimiter[i] as T;
                    if (item != null)
                        item.IsHidden = IsHidden(item);
                }
            }
        }

        #endregion Methods
    }
}

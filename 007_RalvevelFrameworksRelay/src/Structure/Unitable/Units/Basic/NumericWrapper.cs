/*
 * Wraps a fixed group of NumericUnit items and presents them as one unit with a string value.
 * SetGroupItems marks each item as wrapped and aligns the measure type and prefix with the first
 * item. It also subscribes to each item's prefix, transformer, source, description, active and
 * editable events. The active subset, kept in group order, drives the wrapper's editable state,
 * its combined and extended descriptions, its group source and its formula lock, all recomputed by
 * UpdateActiveGroupDependencies. A prefix change on the wrapper or any item is pushed to all of
 * them, and _GroupMeasureChanging stops the echoes of those changes.
 */
namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic
{
    using Ralvevel.Frameworks.Relay.Collections.ObjectModel;
    using Ralvevel.Frameworks.Relay.Models.Measures;
    using Ralvevel.Frameworks.Relay.Structure.Nodable;
    using Ralvevel.Frameworks.Relay.Structure.Unitable.Units;
    using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract;
    using Ralvevel.Frameworks.Relay.Structure.Unitable.Properties;
    using Ralvevel.Frameworks.Relay.Text;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;

    [Export(typeof(Node))]
    public class NumericWrapper : MeasurableUnit<string>
    {
        public NumericWrapper(string id
            , params NumericUnit[] items)
            : base(id)
        {
            // A null items array gives an empty group. The list is a copy, so later changes to the
            // array don't affect it.
            _GroupItems = new List<NumericUnit>(items ?? new NumericUnit[] { });
            GroupItems = _GroupItems.AsReadOnly();

            // This stays empty until SetGroupItems fills the active subset.
            ActiveGroupItems = new List<NumericUnit>();

            SetGroupItems();
        }

        #region Fields

        bool _GroupMeasureChanging = false;
        readonly List<NumericUnit> _ActiveGroupItems = new List<NumericUnit>();
        readonly List<NumericUnit> _GroupItems;
        SourceEnum _GroupSource;

        #endregion Fields

        #region Properties

        public override bool IsWrapper
        {
            get { return true; }
        }

        public override bool IsFixedDataSource
        {
            get { return true; }
        }

        public SourceEnum GroupSource
        {
            get { return _GroupSource; }
            private set
            {
                SetProperty(nameof(GroupSource), value, ref _GroupSource);
            }
        }

        public IList<NumericUnit> GroupItems { get; private set; }
        public IList<NumericUnit> ActiveGroupItems { get; private set; }

        #endregion Properties

        #region Methods

        protected override void SwitchSourceCommandEval(object param)
        {
            // Each active item goes to Formula when it has a formula and to Data otherwise.
            // Inactive items are left as they are, and param is not used.
            ActiveGroupItems.ForEach(x => x.Source = string.IsNullOrEmpty(x.Formula) ? SourceEnum.Data : SourceEnum.Formula);
        }

        private void SetGroupItems()
        {
            // The first item sets the wrapper's measure type and prefix. With no items, the type
            // is Measure.None and the prefix is its default.
            MeasureData.Type.Data = _GroupItems.Count > 0 ? _GroupItems[0].MeasureData.Type.ValueOut.Data : Measure.None;
            var measurePrefixData = _GroupItems.Count > 0 ? _GroupItems[0].MeasureData.Prefix : default(MeasurePrefix);

            MeasureData.Prefix = measurePrefixData;
            // This handler is hooked after the initial prefix is set, and each item's prefix is
            // set before its own handler is hooked, so the setup cannot re-enter
            // UpdateGroupPrefix.
            MeasureData.PrefixChanged += MeasureData_PrefixChanged;

            for (var i = 0; i < _GroupItems.Count; i++)
            {
                var item = _GroupItems[i];
                item.IsWrapped = true;
                item.MeasureData.Prefix = measurePrefixData;
                item.MeasureData.PrefixChanged += item_PrefixChanged;
                item.MeasureData.AnalogTransformer.ValueOutChanged += itemAnalogTransformerValueOutChanged;
                item.SourceChanged += item_SourceChanged;
                item.DescriptionChanged += item_DescriptionChanged;
                item.DescriptionExtendedChanged += item_DescriptionExtendedChanged;
                item.IsActiveChanged += item_IsActiveChanged;
                item.IsEditable.ValueOutChanged += item_IsEditableValueOutChanged;
            }

            InitActiveGroup();

            UpdateFormulaValue();
        }

        private bool IsActiveUnit(NumericUnit unit)
        {
            // An item counts as active only if it is active and its IsEditable value is not null.
            return unit.IsActive && unit.IsEditable.ValueOut.Data != null;
        }

        private void InitActiveGroup()
        {
            _ActiveGroupItems.Clear();
            for (var i = 0; i < _GroupItems.Count; i++)
            {
                var item = _GroupItems[i];

                if (IsActiveUnit(item))
                    _ActiveGroupItems.Add(item);
            }

            UpdateActiveGroupDependencies();
        }

        private void UpdateActiveGroupDependencies()
        {
            // The wrapper's IsEditable is null when no item is active and true otherwise.
            IsEditable.Data = _ActiveGroupItems.Count == 0 ? default(bool?) : true;
            // A new read-only view is published and announced by name, because a read-only
            // collection raises no change events of its own.
            ActiveGroupItems = _ActiveGroupItems.AsReadOnly();
            OnPropertyChanged(nameof(ActiveGroupItems));
            UpdateDescription();
            UpdateDescriptionExtended();
            UpdateGroupSource();
            UpdateFormulaValue();
        }

        private void OnActiveGroupChanged(NumericUnit unit)
        {
            var isActiveUnit = IsActiveUnit(unit);
            var isIncludeItem = _ActiveGroupItems.Contains(unit);

            if (isActiveUnit != isIncludeItem)
            {
                if (!isActiveUnit)
                {
                    _ActiveGroupItems.Remove(unit);
                }
                else
                {
                    // The unit is inserted after the nearest earlier group item that is already
                    // active, which keeps group order. Example: with group [A,B,C] and active
                    // [A,C], B becoming active finds A at index 0 and is inserted at 1, giving
                    // [A,B,C]. With no earlier active item, it goes first.
                    var addIndex = 0;
                    var itemIndex = _GroupItems.IndexOf(unit);

                    for (var i = itemIndex - 1; i >= 0; i--)
                    {
                        var prev = _GroupItems[i];

                        if (_ActiveGroupItems.Contains(prev))
                        {
                            addIndex = _ActiveGroupItems.IndexOf(prev) + 1;
                            break;
                        }
                    }

                    _ActiveGroupItems.Insert(addIndex, unit);
                }

                UpdateActiveGroupDependencies();
            }
        }

        private void UpdateDescription()
        {
            var count = _ActiveGroupItems.Count;

            string[] letITBeD = new string[count];
            for (int i = 0; i < count; i++) { letITBeD[i] = (_ActiveGroupItems[i].Description); }

            // If CommonStartsWith returns a shared start such as "U." for "U.a" and "U.b", that
            // length is cut from each description and the result is "U (a/b)". Trailing dots are
            // trimmed from the shared part.
            var description = StringHelper.CommonStartsWith(letITBeD);
            if (string.IsNullOrEmpty(description))
            {
                // With no shared start, the descriptions are just joined, for example "Ua/Ib".
                Description = string.Join("/", letITBeD);
            }
            else
            {
                var index = description.Length;
                for (var i = 0; i < count; i++)
                {
                    letITBeD[i] = letITBeD[i].Substring(index);
                }

                Description = description.TrimEnd('.') + " (" + string.Join("/", letITBeD) + ")";
            }
        }

        private void UpdateDescriptionExtended()
        {
            var sb = new System.Text.StringBuilder();
            for (int i = 0, n = _ActiveGroupItems.Count; i < n; i++)
            {
                sb.Append(_ActiveGroupItems[i].DescriptionExtended);
                if (i < n - 1)
                    sb.Append("\n");
            }
            DescriptionExtended = sb.ToString();
        }

        private void UpdateGroupSource()
        {
            // The source is Data only when every active item uses Data. With no active items,
            // TrueForAll returns true, so the source is Data.
            GroupSource = _ActiveGroupItems.TrueForAll(x => x.Source == SourceEnum.Data)
                ? SourceEnum.Data : SourceEnum.Formula;
        }

        private void UpdateGroupPrefix(MeasureObject measureObject)
        {
            // If setting a prefix raises PrefixChanged on the wrapper or an item, that calls back
            // here. The flag turns those nested calls into no-ops, so the first caller's prefix
            // and DataIsPrimaryValue flag win.
            if (!_GroupMeasureChanging)
            {
                _GroupMeasureChanging = true;
                var measurePrefixData = measureObject.Prefix;
                var isDataPrimary = measureObject.DataIsPrimaryValue;
                MeasureData.SetMeasurePrefix(measurePrefixData, isDataPrimary);
                // All group items take the prefix, active or not.
                for (var i = 0; i < _GroupItems.Count; i++)
                {
                    _GroupItems[i].MeasureData.SetMeasurePrefix(measurePrefixData, isDataPrimary);
                }
                _GroupMeasureChanging = false;
            }
        }

        private void UpdateFormulaValue()
        {
            if (IsUserActiveValue())
            {
                // Example: an active item with Source Data and formula "x*2" locks the wrapper's
                // formula as "'locked'". If every active item is formula-driven or has no formula,
                // the formula is cleared. This only happens when IsUserActiveValue() is true.
                Formula = _ActiveGroupItems.TrueForAll(x =>
                    x.Source == SourceEnum.Formula || string.IsNullOrEmpty(x.Formula)) ? "" : "'locked'";
            }
        }

        #endregion Methods

        #region Handler

        private void MeasureData_PrefixChanged(object sender, System.EventArgs e)
        {
            UpdateGroupPrefix(MeasureData);
        }

        private void item_PrefixChanged(object sender, System.EventArgs e)
        {
            UpdateGroupPrefix(sender as MeasureObject);
        }

        private void itemAnalogTransformerValueOutChanged(object sender, ValueOutArgs e)
        {
            // Passes the wrapper's own transformer and the changed one (sender) to
            // ItemHelper.SetFormula.
            ItemHelper.SetFormula(MeasureData.AnalogTransformer, sender);
        }

        private void item_DescriptionChanged(object sender, NodeDescriptionChangedArgs e)
        {
            UpdateDescription();
        }

        private void item_DescriptionExtendedChanged(object sender, NodeDescriptionChangedArgs e)
        {
            UpdateDescriptionExtended();
        }

        private void item_IsEditableValueOutChanged(object sender, ValueOutArgs e)
        {
            // The sender is an item's IsEditable property node, and its Parent leads back to the
            // item.
            if (sender is Node isEditableProperty
                && isEditableProperty.Parent is NumericUnit numeric)
            {
                OnActiveGroupChanged(numeric);
            }
        }

        private void item_IsActiveChanged(object sender, System.EventArgs e)
        {
            OnActiveGroupChanged(sender as NumericUnit);
        }

        private void item_SourceChanged(object sender, System.EventArgs e)
        {
            // A source switch changes both the formula lock and the group source.
            UpdateFormulaValue();
            UpdateGroupSource();
        }

        #endregion Handler
    }
}

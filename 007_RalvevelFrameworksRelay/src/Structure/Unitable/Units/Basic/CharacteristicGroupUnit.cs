/*
 * Exports through MEF a graph unit holding a CharacteristicGroup tied to defend containers under
 * the nearest DefendGroupContainer ancestor. TargetCollection is built from the ancestor's
 * Defends: it holds the ICharacteristicDefendContainer items whose AnalogLogic and AnalogType ids
 * equal this unit's own AnalogLogic and AnalogType strings. That array is pushed into the data
 * through Update. The set is rebuilt when the ancestor changes, when Defends changes, when either
 * filter string changes, or when a candidate's logic or type changes. The graph draws the group's
 * characteristic curve and its two deviation bands over an X range taken from XMin and XMax.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Ralvevel.Frameworks.Relay.Models.Characteristics;
using Ralvevel.Frameworks.Relay.Models.Graphs;
using Ralvevel.Frameworks.Relay.Models.Ranges;
using Ralvevel.Frameworks.Relay.Models.Tolerances;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Properties;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic
{
    [Export(typeof (Node))]
    public class CharacteristicGroupUnit
        : GraphUnit<CharacteristicGroup>
    {
        #region Construction

        public CharacteristicGroupUnit()
            : this(null)
        {
        }

        public CharacteristicGroupUnit(string id,
                                       LocalString description = null,
                                       LocalString descriptionExtended = null,
                                       bool isActive = true,
                                       CharacteristicGroup data = null)
            : base(id, description ?? BaseLocalization.Unit.CharacteristicGroup(), descriptionExtended, isActive, data)
        {
            // Filter changes rebuild the targets, while changes to the X bounds only mark the
            // graph stale. These properties must already exist when this body runs.
            AnalogLogic.ValueOutChanged += TargetCollectionFilter_ValueOutChanged;
            AnalogType.ValueOutChanged += TargetCollectionFilter_ValueOutChanged;
            XMin.ValueOutChanged += GraphDependency_ValueOutChanged;
            XMax.ValueOutChanged += GraphDependency_ValueOutChanged;
        }

        #endregion

        #region Identifers

        private static readonly NodeIdentifer Identifer_AnalogLogic = new NodeIdentifer("AnalogLogic");
        private static readonly NodeIdentifer Identifer_AnalogType = new NodeIdentifer("AnalogType");
        private static readonly NodeIdentifer Identifer_XMin = new NodeIdentifer("XMin");
        private static readonly NodeIdentifer Identifer_XMax = new NodeIdentifer("XMax");
        private static readonly NodeIdentifer Identifer_YMax = new NodeIdentifer("YMax");

        #endregion

        #region Localization

        private static readonly LocalString Localization_AnalogLogic = BaseLocalization.Common.Logic();
        private static readonly LocalString Localization_AnalogType = BaseLocalization.Common.Type();
        private static readonly LocalString Localization_XMin = BaseLocalization.Cartesian.X.Min();
        private static readonly LocalString Localization_XMax = BaseLocalization.Cartesian.X.Max();
        private static readonly LocalString Localization_YMax = BaseLocalization.Cartesian.Y.Max();

        #endregion

        #region Properties

        public StringProperty AnalogLogic { get; private set; }
        public StringProperty AnalogType { get; private set; }
        public NumericProperty XMin { get; private set; }
        public NumericProperty XMax { get; private set; }
        public NumericProperty YMax { get; private set; }

        /// <summary>
        /// Creates the two filter strings and three numeric bounds and registers them with
        /// AddProperty.
        /// </summary>
        protected override void InitProperties()
        {
            base.InitProperties();

            AnalogLogic = new StringProperty(Identifer_AnalogLogic, Localization_AnalogLogic);
            AnalogType = new StringProperty(Identifer_AnalogType, Localization_AnalogType);
            XMin = new NumericProperty(Identifer_XMin, Localization_XMin);
            XMax = new NumericProperty(Identifer_XMax, Localization_XMax);
            YMax = new NumericProperty(Identifer_YMax, Localization_YMax);
            AddProperty(AnalogLogic, AnalogType, XMin, XMax, YMax);
        }

        #endregion

        #region Container

        /// <summary>
        /// The ancestor whose Defends collection is currently observed; it is null when there is no
        /// such ancestor.
        /// </summary>
        private DefendGroupContainer _TargetGroup;

        protected override void OnHierarchicalPositionCurrentChanged(ref NodeHierarchicalPositionChangedArgs args)
        {
            base.OnHierarchicalPositionCurrentChanged(ref args);

            // Work happens only when the ancestor actually changes. The old Defends subscription
            // is dropped before the new one is added, so a unit moved between groups never listens
            // to two collections, and the targets are rebuilt once.
            var targetGroup = this.GetParent<DefendGroupContainer>(false);
            if (targetGroup != _TargetGroup)
            {
                if (_TargetGroup != null)
                {
                    _TargetGroup.Defends.CollectionChanged -= Defends_CollectionChanged;
                }

                _TargetGroup = targetGroup;

                if (_TargetGroup != null)
                {
                    _TargetGroup.Defends.CollectionChanged += Defends_CollectionChanged;
                }

                UpdateTargetCollection();
            }
        }

        /// <summary>
        /// Starts as an empty array rather than null, so CoerceSetData and readers can use it
        /// without a null check.
        /// </summary>
        private ICharacteristicDefendContainer[] _TargetCollection = new ICharacteristicDefendContainer[0];

        public ICharacteristicDefendContainer[] TargetCollection
        {
            get { return _TargetCollection; }
            private set
            {
                // Null is stored as an empty array. If the new array has the same contents,
                // nothing happens: no notification is raised and the data is not touched.
                // Otherwise the data is updated with the new targets through EvaluateValue.
                var newTarget = value ?? new ICharacteristicDefendContainer[0];

                if (!newTarget.ArraysEqual(_TargetCollection))
                {
                    _TargetCollection = newTarget;
                    OnPropertyChanged("TargetCollection");
                    EvaluateValue(null, x => x.Data.Update(newTarget));
                }
            }
        }

        /// <summary>
        /// True when TargetCollection is non-empty. UpdateTargetCollection raises its change only
        /// when the value flips.
        /// </summary>
        public bool HasTargetCollection { get; private set; }

        #endregion


        protected override CharacteristicGroup CoerceSetData(CharacteristicGroup value)
        {
            // Incoming data, or a fresh group when null, is synced with the current targets before
            // it is stored, so replacing the data keeps the target link.
            var newValue = value ?? new CharacteristicGroup();
            newValue.Update(_TargetCollection);
            return newValue;
        }

        protected override bool OnValueOutChanging(IOut<CharacteristicGroup> valueOut)
        {
            // The graph is marked stale before the base handles the new value, because the curve
            // is drawn from ValueOut data.
            OnGraphDependencyChanging();
            return base.OnValueOutChanging(valueOut);
        }

        protected override bool HasDefaultValueData()
        {
            return true;
        }

        public override bool IsFixedDataSource
        {
            get { return true; }
        }

        public override bool IsIgnoreBaseValue
        {
            get { return true; }
        }


        protected override void OnGraphUpdating()
        {
            UpdateGraph();
        }

        /// <summary>
        /// Rebuilds the target set from the current ancestor. First, handlers are removed from the
        /// previous targets. Then every characteristic container in Defends is hooked, whether it
        /// matches or not, because a later change to its logic or type can make it match.
        /// </summary>
        private void UpdateTargetCollection()
        {
            if (_TargetGroup != null)
            {
                if (TargetCollection != null)
                {
                    var length = TargetCollection.Length;
                    for (var i = 0; i < length; i++)
                    {
                        var item = TargetCollection[i];
                        if (item != null)
                        {
                            item.AnalogLogic.ValueOutChanged -= TargetItemFilteredProperty_ValueOutChanged;
                            item.AnalogType.ValueOutChanged -= TargetItemFilteredProperty_ValueOutChanged;
                        }
                    }
                }

                var newTarget = new List<ICharacteristicDefendContainer>();
                var list = _TargetGroup.Defends;
                var count = list.Count;
                for (var i = 0; i < count; i++)
                {
                    var item = list[i] as ICharacteristicDefendContainer;
                    if (item != null)
                    {
                        // Removing before adding leaves at most one subscription on containers
                        // that were already hooked, including non-matching ones the first loop did
                        // not unhook.
                        item.AnalogLogic.ValueOutChanged -= TargetItemFilteredProperty_ValueOutChanged;
                        item.AnalogType.ValueOutChanged -= TargetItemFilteredProperty_ValueOutChanged;
                        item.AnalogLogic.ValueOutChanged += TargetItemFilteredProperty_ValueOutChanged;
                        item.AnalogType.ValueOutChanged += TargetItemFilteredProperty_ValueOutChanged;
                        // A container matches only when both of its values are valid and their ids
                        // equal this unit's strings; for example, AnalogLogic "Min" accepts only
                        // containers whose logic id is "Min".
                        if (item.AnalogLogic.ValueOut.IsValid && item.AnalogType.ValueOut.IsValid &&
                            item.AnalogLogic.ValueOut.Data.Id == AnalogLogic.ValueOut.Data &&
                            item.AnalogType.ValueOut.Data.Id == AnalogType.ValueOut.Data)
                        {
                            newTarget.Add(item);
                        }
                    }
                }
                TargetCollection = newTarget.ToArray();
            }
            else
            {
                TargetCollection = new ICharacteristicDefendContainer[0];
            }

            var hasTarget = TargetCollection.Length > 0;
            if (hasTarget != HasTargetCollection)
            {
                HasTargetCollection = hasTarget;
                OnPropertyChanged("HasTargetCollection");
            }
        }

        public Range GetRange()
        {
            // The AnalogLogic value "Min" asks for the larger bound first. Any other value, null
            // included, puts the smaller bound first.
            return GetGraphRange(AnalogLogic.ValueOut.Data != "Min");
        }

        private Range GetGraphRange(bool isMax)
        {
            var xMin = XMin.ValueOut.Data;
            var xMax = XMax.ValueOut.Data;

            // Both bounds must be non-negative, finite and different, and NaN fails the
            // non-negative test. Any failure returns null, so no curve is computed. Example: XMin
            // 5 and XMax 2 give Range.Normal(2, 5) for max logic and Range.Normal(5, 2) for "Min"
            // logic.
            if (xMin >= 0 && xMax >= 0 && xMin != xMax && !double.IsInfinity(xMin) && !double.IsInfinity(xMax))
            {
                if ((isMax && xMin > xMax) || (!isMax && xMin < xMax))
                {
                    var temp = xMin;
                    xMin = xMax;
                    xMax = temp;
                }
                return Range.Normal(xMin, xMax);
            }
            return null;
        }

        private void UpdateGraph()
        {
            // All three point sets stay null when there is no valid range or no formula, and they
            // are passed to the charts as null.
            PointsContainer points = null;
            PointsContainer deviationMin = null;
            PointsContainer deviationMax = null;

            var range = GetRange();
            if (range != null)
            {
                Tolerance tolerance;
                // Only the active items of the current data feed the formula, which also yields
                // the tolerance used for the deviation bands.
                var items = CharacteristicHelper.GetCharacteristicFormula(ValueOut.Data.GetActiveItems(), range,
                    out tolerance);
                if (items != null)
                {
                    points = CharacteristicHelper.GetFormula(range, items);
                    var deviations = CharacteristicHelper.GetDeviations(range, items, tolerance);
                    // The deviations result holds the lower band first and the upper band second.
                    deviationMin = deviations[0];
                    deviationMax = deviations[1];
                }
            }

            // All three charts are filled inside one ChartsHelper.Update call on ChartsData, each
            // scaled by the absolute factors of the X and Y measures.
            ChartsHelper.Update(ChartsData, () =>
            {
                ChartsHelper.FillChart(_Graph, points, XMeasure.FactorAbsolute, YMeasure.FactorAbsolute);
                ChartsHelper.FillChart(_GraphDeviationMin, deviationMin, XMeasure.FactorAbsolute,
                    YMeasure.FactorAbsolute);
                ChartsHelper.FillChart(_GraphDeviationMax, deviationMax, XMeasure.FactorAbsolute,
                    YMeasure.FactorAbsolute);
            });
        }


        private void Defends_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            UpdateTargetCollection();
        }

        private void TargetCollectionFilter_ValueOutChanged(object sender, ValueOutArgs e)
        {
            UpdateTargetCollection();
        }

        private void TargetItemFilteredProperty_ValueOutChanged(object sender, ValueOutArgs e)
        {
            UpdateTargetCollection();
        }

        /// <summary>
        /// Changes to the X bounds take the same staleness path that OnValueOutChanging uses for
        /// data changes.
        /// </summary>
        private void GraphDependency_ValueOutChanged(object sender, ValueOutArgs e)
        {
            OnGraphDependencyChanging();
        }
    }
}

/*
 * Node unit that holds a ResultNumeric, is exported to MEF as a Node, and keeps its container's
 * statistics current. Several changes can affect the counts: the parent, the activity state, the
 * editable state and the validity of new data. On each of these it looks up a UniversalContainer
 * through GetParent and calls TestManager.UpdateStatistic.
 */
using Ralvevel.Frameworks.Relay.Models.Measures;
using Ralvevel.Frameworks.Relay.Models.Results;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers;
using System.ComponentModel.Composition;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Results
{
    [Export(typeof(Node))]
    public class ResultNumericUnit : ResultUnitMeasurableBase<ResultNumeric>
    {
        public ResultNumericUnit()
            : this(null)
        { }

        public ResultNumericUnit(string id, LocalString description = null, LocalString descriptionExtended = null, Measure measure = Measure.None, bool isActive = true, ResultNumeric data = null)
            : base(id, description ?? BaseLocalization.Unit.Result.Numeric(), descriptionExtended, measure, isActive, data)
        {
            // Changes to the disabled or editable state also affect the counters, so both trigger
            // the same refresh.
            IsActiveDisabled.ValueOutChanged += CountersDependency_ValueOutChanged;
            IsEditable.ValueOutChanged += CountersDependency_ValueOutChanged;
            // _IsValid caches the last validity seen, so new data with the same IsValid does not
            // trigger another statistic update.
            _IsValid = data == null ? null : data.IsValid;
        }

        private bool? _IsValid = null;

        protected override void OnParentChanging(Node oldParent, Node newParent)
        {
            base.OnParentChanging(oldParent, newParent);

            // Both the old and the new parent are refreshed, so statistics are recomputed on the
            // side the unit leaves and on the side it joins.
            UpdateCounters(oldParent);
            UpdateCounters(newParent);
        }

        protected override void OnValueOutChangedSuccessfully(IOut<ResultNumeric> valueOut)
        {
            // Data cleared to null always refreshes the counters and leaves _IsValid unchanged.
            if (valueOut.Data == null)
            {
                UpdateCounters(Parent);
                return;
            }

            bool? control = valueOut.Data.IsValid;
            if (control != _IsValid)
            {
                _IsValid = valueOut.Data.IsValid;
                UpdateCounters(Parent);
            }
        }

        protected override void OnIsActiveChanged()
        {
            base.OnIsActiveChanged();

            UpdateCounters(Parent);
        }

        private void UpdateCounters(Node node)
        {
            if (node != null)
            {
                // When GetParent finds no UniversalContainer for the given node, no statistic is
                // updated.
                var container = node.GetParent<UniversalContainer>();
                if (container != null)
                {
                    container.TestManager.UpdateStatistic();
                }
            }
        }

        private void CountersDependency_ValueOutChanged(object sender, ValueOutArgs e)
        {
            UpdateCounters(Parent);
        }
    }
}

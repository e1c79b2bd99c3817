/*
 * Holds a Tolerance value with a Measure and adds a nullable IsRelative property that fixes the
 * tolerance's relative mode. When IsRelative gets a value, the value is cached in _IsRelativeData
 * and pushed into the current data. Each newly set value gets the cached mode in CoerceSetData,
 * and GetCoercedValue filters out entries that do not fit a fixed mode. A null IsRelative leaves
 * values unfiltered.
 */
using Ralvevel.Frameworks.Relay.Models.Measures;
using Ralvevel.Frameworks.Relay.Models.Tolerances;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Properties;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic
{
    [System.ComponentModel.Composition.Export(typeof(Node))]
    public class ToleranceUnit : MeasurableUnit<Tolerance>
    {
        #region service
        private static readonly NodeIdentifer Identifer_IsRelative = new NodeIdentifer("IsRelative");
        private static readonly LocalString Localization_IsRelative = BaseLocalization.Tolerance.Relative();
        public NullableBooleanProperty IsRelative { get; private set; }
        #endregion

        #region fields
        private bool? _IsRelativeData;
        #endregion

        #region constructor
        public ToleranceUnit()
            : this(null, null, null, Measure.None)
        { }
        public ToleranceUnit(string id, LocalString description = null, LocalString descriptionExtended = null, Measure measure = Measure.None,
            bool isActive = true, Tolerance data = null)
            : base(id, description ?? BaseLocalization.Unit.Tolerance(), descriptionExtended, measure, isActive, data)
        {
            // IsRelative is only created in InitProperties, so InitProperties has to have run
            // before this line subscribes.
            IsRelative.ValueOutChanged += IsRelative_ValueOutChanged;
        }
        #endregion

        #region MeasurableUnit<Tolerance> implementation
        /// <summary>
        /// Инициализировать свойства
        /// </summary>
        protected override void InitProperties()
        {
            base.InitProperties();

            IsRelative = new NullableBooleanProperty(Identifer_IsRelative, Localization_IsRelative, null, null, true, true);
            // Null means no mode is enforced, so GetCoercedValue passes values through unchanged.
            _IsRelativeData = null;
            AddProperty(new Node[] { IsRelative });
        }
        protected override bool HasDefaultValueData()
        {
            return true;
        }
        protected override Tolerance CoerceSetData(Tolerance value)
        {
            // A null value becomes a new Tolerance, and the cached mode, null included, overwrites
            // RelativeMode on the incoming object itself.
            if (value == null)
                value = new Tolerance();
            value.RelativeMode = _IsRelativeData;
            return value;
        }

        protected override IOut<Tolerance> GetCoercedValue(IOut<Tolerance> valueOut)
        {
            // With a fixed mode, a value that AllOfType rejects is replaced by
            // ApplyFilterClone(isRelative) in a new Out carrying ValueConvertionError.Default;
            // base coercion then runs on that.
            if (_IsRelativeData != null)
            {
                var value = valueOut.Data;
                var isRelative = _IsRelativeData.Value;
                if (!value.AllOfType(isRelative))
                    valueOut = new Out<Tolerance>(value.ApplyFilterClone(isRelative), ValueConvertionError.Default);
            }

            return base.GetCoercedValue(valueOut);
        }
        #endregion

        #region event handler
        void IsRelative_ValueOutChanged(object sender, ValueOutArgs e)
        {
            _IsRelativeData = (bool?)e.ValueOut.Data;
            // Setting IsRelative back to null only clears the cache; the current data keeps its
            // last RelativeMode.
            if (_IsRelativeData != null)
            {
                var isRelative = _IsRelativeData.Value;
                EvaluateValue(null, x => x.Data.RelativeMode = isRelative);
            }
        }
        #endregion
    }
}

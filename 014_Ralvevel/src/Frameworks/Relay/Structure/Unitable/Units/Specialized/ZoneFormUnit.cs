/*
 * Exposes a zone characteristic as a measurable unit that MEF can discover as a Node, and adds two
 * editable properties, a tolerance and a Z setting. Whenever either property's output changes, the
 * new value is written into the current zone data. Every zone assigned to the unit passes through
 * CoerceSetData, which stamps the current tolerance, Z setting and measure data onto it before the
 * base class stores it. A tolerance with no value is replaced there by a new default Tolerance.
 */
using Ralvevel;
using static Ralvevel.Frameworks.Relay.Models.Xrio.XrioData;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Properties;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract;
using System.ComponentModel.Composition;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Specialized
{
    [Export(typeof(Node))]
    public partial class ZoneFormUnit : MeasurableUnit<Zone>
    {
        private ToleranceProperty _Tolerance;
        private NumericProperty _Zoperate;
        private bool _ShowGraph;

        public ZoneFormUnit()
            : this(null,null,null, true, null)
        { }
        #region Properties
        public bool ShowGraph
        {
            get { return _ShowGraph; }
            set { SetProperty(nameof(ShowGraph), value, ref _ShowGraph); }
        }
        public ToleranceProperty Tolerance
        {
            get { return _Tolerance; }
        }
        public NumericProperty Zoperate
        {
            get { return _Zoperate; }
        }
        #endregion

        #region Initialization
        /// <summary>
        /// The base properties are set up first, then both properties are created and hooked before
        /// AddProperty registers them, so that edits made from then on reach the zone.
        /// </summary>
        protected override void InitProperties()
        {
            base.InitProperties();

            _Tolerance = new ToleranceProperty(Identifer_Tolerance, Localization_Tolerance, isEditable: true, isBrowsable: true);
            _Tolerance.ValueOutChanged += _Tolerance_ValueOutChanged;

            _Zoperate = new NumericProperty(Identifer_Zoperate, Localization_Zoperate, isEditable: true, isBrowsable: true, resettable: false);
            _Zoperate.ValueOutChanged += _Zoperate_ValueOutChanged;

            AddProperty(Tolerance, Zoperate);
        }

        private void _Tolerance_ValueOutChanged(object sender, ValueOutArgs e)
        {
            // Copies the tolerance property's current output into the zone's Tolerance whenever
            // that output changes.
            EvaluateValue(null, x => { x.Data.Tolerance = Tolerance.ValueOut.Data; } );
        }
        private void _Zoperate_ValueOutChanged(object sender, ValueOutArgs e)
        {
            // Copies the Z setting property's current output into the zone's Zoperate whenever
            // that output changes.
            EvaluateValue(null, x => { x.Data.Zoperate = Zoperate.ValueOut.Data; });
        }
        protected override bool HasDefaultValueData()
        {
            return true;
        }
        protected override Zone CoerceSetData(Zone value)
        {
            if (value != null)
            {
                // A missing tolerance is replaced by a new default Tolerance, so a stored zone
                // never carries a null tolerance from here. A null zone skips every step and goes
                // to the base class as it is.
                value.Tolerance = Tolerance.ValueOut.Data == null ? new Models.Tolerances.Tolerance() : Tolerance.ValueOut.Data;
                value.Zoperate = Zoperate.ValueOut.Data;
                value.MeasureData = MeasureData;
                // Switches the first figure to the generic shape type when the zone is first
                // created (its figure has no type yet), which assumes the zone has at least one
                // figure; an imported or loaded zone keeps its shape.
                if (value[0].NameOfFigure == "None")
                    value[0].ChangeZoneTypeCommand.Execute("GENERICSHAPE");// поменять тип на  генерик при первичном создании
            }
            
            return base.CoerceSetData(value);
        }
        #endregion

        #region Localization
        /// <summary>
        /// The identifiers are built with nameof, so they always match the property names Tolerance
        /// and Zoperate.
        /// </summary>
        private static readonly NodeIdentifer Identifer_Tolerance = new NodeIdentifer(nameof(Tolerance));
        private static readonly LocalString Localization_Tolerance = new LocalString(nameof(Tolerance)) { { "ru-RU", "Погрешности" } };

        private static readonly NodeIdentifer Identifer_Zoperate = new NodeIdentifer(nameof(Zoperate));
        private static readonly LocalString Localization_Zoperate = new LocalString(nameof(Zoperate)) { { "ru-RU", "Z уставка" } };

        #endregion
    }
}

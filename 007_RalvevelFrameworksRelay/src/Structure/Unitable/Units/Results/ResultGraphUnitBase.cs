/*
 * Base for result units whose result can be drawn as a graph. It keeps six MeasureKeyObject sets,
 * a main, an alternate and a reduced one for each axis. It registers their description, type,
 * transformation ratio and analog transformer as properties, and saves and loads them with the
 * unit's XML. When a result arrives, UpdateAlternateTableLogic copies the result's
 * HasAlternateTable and pushes the unit's alternate-table choice back into it, which selects what
 * XActiveMeasureData and YActiveMeasureData return. Derived classes react to scale through
 * OnScaleChanged and fill a chart through SetChartsData.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Ralvevel.Frameworks.Relay.Models.Measures;
using Ralvevel.Frameworks.Relay.Models.Results;
using Ralvevel.Frameworks.Relay.Xaml;
using Ralvevel.Frameworks.Relay.Xml;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Results
{
    /// <summary>
    /// Юнит с поддержкой графика определенного результата
    /// </summary>
    public abstract class ResultGraphUnitBase<T> : ResultUnitBase<T>, IResultGraphUnit where T : Result, IResultGraph
    {
        #region service
        /// <summary>
        /// Called from this constructor before any derived constructor body has run, so overrides
        /// can only use state already set up by then; also called on every FactorAbsoluteChanged of
        /// the reduced X or Y set.
        /// </summary>
        protected abstract void OnScaleChanged();
        #endregion

        #region interface
        /// <summary>
        /// Concatenates X's prefixes, then Y's, for the same measure; only the main X and Y sets
        /// take part, not the alternate or reduced ones.
        /// </summary>
        MeasurePrefix[] IMeasurable.GetMeasurePrefixes(Measure measure, bool? isPrimary)
        {
            return
                (XMeasureData.GetMeasurePrefixes(measure, isPrimary)
                .Concat(YMeasureData.GetMeasurePrefixes(measure, isPrimary)))
                .ToArray();
        }
        void IMeasurable.SetMeasurePrefix(Measure measure, MeasurePrefix prefix, bool? isPrimary)
        {
            // Applies the same prefix to both main axis sets only.
            XMeasureData.SetMeasurePrefix(measure, prefix, isPrimary);
            YMeasureData.SetMeasurePrefix(measure, prefix, isPrimary);
        }
        Measure[] IMeasurable.GetMeasures()
        {
            // Always two entries: the main X measure type, then the main Y one.
            return new[] { XMeasureData.Type.ValueOut.Data, YMeasureData.Type.ValueOut.Data };
        }
        #endregion

        #region fields
        private bool _HasAlternateTable;
        /// <summary>
        /// The stored alternate-table choice; it is kept even while HasAlternateTable is false, and
        /// IsAlternateTable only exposes it when an alternate table exists.
        /// </summary>
        private bool _IsAlternateTable;
        #endregion

        #region constructor
        /// <summary>
        /// Each axis set gets its description and measure from the matching pair of arguments; all
        /// of them default to null and Measure.None.
        /// </summary>
        public ResultGraphUnitBase(string id, LocalString description = null, LocalString descriptionExtended = null,
            bool isActive = true, T data = null,
            string descriptionX = null, Measure measureX = Measure.None,
            string descriptionY = null, Measure measureY = Measure.None,
            string reducedDescriptionX = null, Measure reducedMeasureX = Measure.None,
            string reducedDescriptionY = null, Measure reducedMeasureY = Measure.None,
            string alternateDescriptionX = null, Measure alternateMeasureX = Measure.None,
            string alternateDescriptionY = null, Measure alternateMeasureY = Measure.None)
            : base(id, description, descriptionExtended, isActive, data)
        {
            // The MeasureKeyObject instances are created in InitProperties, so InitProperties has
            // to have run before these assignments.
            XMeasureData.Description.Data = descriptionX;
            XMeasureData.Type.Data = measureX;

            YMeasureData.Description.Data = descriptionY;
            YMeasureData.Type.Data = measureY;


            XReducedMeasureData.Description.Data = reducedDescriptionX;
            XReducedMeasureData.Type.Data = reducedMeasureX;

            YReducedMeasureData.Description.Data = reducedDescriptionY;
            YReducedMeasureData.Type.Data = reducedMeasureY;


            XAlternateMeasureData.Description.Data = alternateDescriptionX;
            XAlternateMeasureData.Type.Data = alternateMeasureX;

            YAlternateMeasureData.Description.Data = alternateDescriptionY;
            YAlternateMeasureData.Type.Data = alternateMeasureY;


            OnScaleChanged();

            // Only the reduced sets drive rescaling; this class does not call OnScaleChanged for
            // changes to the main or alternate sets.
            XReducedMeasureData.FactorAbsoluteChanged += ReducedMeasureData_FactorChanged;
            YReducedMeasureData.FactorAbsoluteChanged += ReducedMeasureData_FactorChanged;
        }
        #endregion

        #region ResultUnit<T> implementation
        protected override void InitProperties()
        {
            base.InitProperties();

            // Each set is created with a key name and a bracketed label, such as "X" and "[X]",
            // and all six share Mode.
            XMeasureData = new MeasureKeyObject(Mode, "X", "[X]");
            XAlternateMeasureData = new MeasureKeyObject(Mode, "XAlternate", "[X+]");
            XReducedMeasureData = new MeasureKeyObject(Mode, "XReduced", "[X*]");

            YMeasureData = new MeasureKeyObject(Mode, "Y", "[Y]");
            YAlternateMeasureData = new MeasureKeyObject(Mode, "YAlternate", "[Y+]");
            YReducedMeasureData = new MeasureKeyObject(Mode, "YReduced", "[Y*]");

            // Twenty-four properties: four per set, in the order X main, alternate, reduced, then
            // Y main, alternate, reduced.
            AddProperty(XMeasureData.Description, XMeasureData.Type,
                XMeasureData.TransformationRatio, XMeasureData.AnalogTransformer,
                XAlternateMeasureData.Description, XAlternateMeasureData.Type,
                XAlternateMeasureData.TransformationRatio, XAlternateMeasureData.AnalogTransformer,
                XReducedMeasureData.Description, XReducedMeasureData.Type,
                XReducedMeasureData.TransformationRatio, XReducedMeasureData.AnalogTransformer,
                YMeasureData.Description, YMeasureData.Type,
                YMeasureData.TransformationRatio, YMeasureData.AnalogTransformer,
                YAlternateMeasureData.Description, YAlternateMeasureData.Type,
                YAlternateMeasureData.TransformationRatio, YAlternateMeasureData.AnalogTransformer,
                YReducedMeasureData.Description, YReducedMeasureData.Type,
                YReducedMeasureData.TransformationRatio, YReducedMeasureData.AnalogTransformer);
        }
        public override void SetXml(XElement element, XSerializableMode mode)
        {
            base.SetXml(element, mode);

            XMeasureData.SetXml(element, mode);
            XAlternateMeasureData.SetXml(element, mode);
            XReducedMeasureData.SetXml(element, mode);

            YMeasureData.SetXml(element, mode);
            YAlternateMeasureData.SetXml(element, mode);
            YReducedMeasureData.SetXml(element, mode);

            var attributeIsAlterateTable = element.Attribute("IsAlterateTable");
            // A missing attribute leaves the current choice unchanged; otherwise TryConvert writes
            // straight into the field, bypassing the IsAlternateTable setter and its
            // notifications.
            if (attributeIsAlterateTable != null)
                ConvertionHelper.TryConvert<bool>(attributeIsAlterateTable.Value, out this._IsAlternateTable, null);
        }
        public override XElement GetXml(XSerializableMode mode)
        {
            var element = base.GetXml(mode);

            XMeasureData.GetXml(element, mode);
            XAlternateMeasureData.GetXml(element, mode);
            XReducedMeasureData.GetXml(element, mode);

            YMeasureData.GetXml(element, mode);
            YAlternateMeasureData.GetXml(element, mode);
            YReducedMeasureData.GetXml(element, mode);

            // The raw field is written, not the gated getter, so a stored choice survives even
            // while the current result has no alternate table; false is written by leaving the
            // attribute out.
            if (this._IsAlternateTable)
                element.Add(new XAttribute("IsAlterateTable", ConvertionHelper.ConvertToString(true)));

            return element;
        }

        protected override void OnValueOutChangedSuccessfully(IOut<T> valueOut)
        {
            base.OnValueOutChangedSuccessfully(valueOut);

            // Base handling runs first, then the alternate-table state is synced from the new
            // result.
            UpdateAlternateTableLogic();
        }
        #endregion

        #region char2d
        public MeasureKeyObject XMeasureData { get; private set; }
        public MeasureKeyObject XAlternateMeasureData { get; private set; }
        public MeasureKeyObject XReducedMeasureData { get; private set; }
        public MeasureKeyObject XActiveMeasureData
        {
            get
            {
                // Switches to the alternate set only when IsAlternateTable is true, and that is
                // false whenever HasAlternateTable is false.
                return IsAlternateTable ? XAlternateMeasureData : XMeasureData;
            }
        }
        public MeasureKeyObject YMeasureData { get; private set; }
        public MeasureKeyObject YAlternateMeasureData { get; private set; }
        public MeasureKeyObject YReducedMeasureData { get; private set; }
        public MeasureKeyObject YActiveMeasureData
        {
            get
            {
                return IsAlternateTable ? YAlternateMeasureData : YMeasureData;
            }
        }
        #endregion

        #region custom logics
        public bool HasAlternateTable
        {
            get
            {
                return _HasAlternateTable;
            }
            private set
            {
                // When an alternate table appears and the stored choice was already true,
                // IsAlternateTable's visible value flips from false to true, so that change is
                // raised here too.
                if (SetPropertyValue("HasAlternateTable", value, ref _HasAlternateTable))
                    if (value && this._IsAlternateTable)
                        OnPropertyChanged("IsAlternateTable");
            }
        }
        public bool IsAlternateTable
        {
            get
            {
                if (!HasAlternateTable)
                    return false;
                else
                    return _IsAlternateTable;
            }
            set
            {
                // Without an alternate table, the choice is only stored, with no notification.
                // Otherwise, when it changes and a result exists, the result is updated and both
                // active measure sets are announced as changed.
                if (!HasAlternateTable)
                    _IsAlternateTable = value;
                else if (SetPropertyValue("IsAlternateTable", value, ref _IsAlternateTable) && Data != null)
                {
                    Data.IsAlternateTable = value;
                    OnPropertyChanged("XActiveMeasureData");
                    OnPropertyChanged("YActiveMeasureData");
                }
            }
        }
        /// <summary>
        /// Example: XML loaded IsAlterateTable as true, then a result with HasAlternateTable true
        /// arrives. HasAlternateTable flips to true and raises IsAlternateTable, the result's
        /// IsAlternateTable is set to true, and the active measure sets now return the alternate
        /// ones. Without data, HasAlternateTable becomes false and IsAlternateTable reads false.
        /// </summary>
        void UpdateAlternateTableLogic()
        {
            if (Data == null)
                this.HasAlternateTable = false;
            else
            {
                this.HasAlternateTable = Data.HasAlternateTable;
                Data.IsAlternateTable = this.IsAlternateTable;
            }
            // Raised in every case, because the active sets can change through either flag above.
            OnPropertyChanged("XActiveMeasureData");
            OnPropertyChanged("YActiveMeasureData");
        }
        #endregion

        #region method
        /// <summary>
        /// The chart takes the reduced sets' descriptions and measure types, not the active ones.
        /// Measure labels come from resources keyed "Measure_" plus the measure name, for example
        /// "Measure_None" for Measure.None. Each lookup is wrapped in its own EvaluationHelper.Try,
        /// and a non-string resource becomes null through the as cast.
        /// </summary>
        protected void SetChartsData(DalriRex.GraphView.Charts charts)
        {
            charts.DenotationX = XReducedMeasureData.Description.ValueOut.Data;
            EvaluationHelper.Try(() =>
            {
                charts.MeasureX = XamlHelper.TryGetResource("Measure_" + XReducedMeasureData.Type.ValueOut.Data) as string;
            });
            charts.DenotationY = YReducedMeasureData.Description.ValueOut.Data;
            EvaluationHelper.Try(() =>
            {
                charts.MeasureY = XamlHelper.TryGetResource("Measure_" + YReducedMeasureData.Type.ValueOut.Data) as string;
            });
        }
        #endregion

        #region event handler
        private void ReducedMeasureData_FactorChanged(object sender, EventArgs e)
        {
            OnScaleChanged();
        }
        #endregion
    }
}

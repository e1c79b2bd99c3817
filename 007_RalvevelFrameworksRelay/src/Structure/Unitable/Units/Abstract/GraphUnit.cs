/*
 * Base for units that plot a characteristic curve, with two deviation curves, against configurable
 * X and Y measures. The curves live in one Charts collection. The measure descriptors are
 * registered as unit properties, and their events keep the axis names and units current.
 * Recomputing the curves is left to OnGraphUpdating and is put off while the graph is hidden: a
 * dependency change only marks the graph stale, and showing the graph later runs the update once.
 */
using System;
using System.Windows.Media;
using DalriRex.GraphView;

using Ralvevel.Frameworks.Relay.Xml;
using System.Xml.Linq;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using System.Windows.Markup;
using Ralvevel.Frameworks.Relay.Xaml;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract
{
    public abstract class GraphUnit<T> : Unit<T>
    {
        #region Localization

        private static readonly LocalString Localization_Characteristic = BaseLocalization.Characteristic.Base();
        private static readonly LocalString Localization_Deviation = BaseLocalization.Tolerance.Deviation();

        #endregion

        #region Colors

        private static readonly SolidColorBrush Brush_Deviations = new SolidColorBrush(Colors.Gray);

        #endregion

        #region Properties

        private bool _ShowGraph;
        private readonly Charts _ChartsData = new Charts();
        protected Chart _Graph;
        protected Chart _GraphDeviationMin;
        protected Chart _GraphDeviationMax;
        private MeasureKeyObject _XMeasure;
        private MeasureKeyObject _YMeasure;

        public Charts ChartsData
        {
            get { return this._ChartsData; }
        }

        public bool ShowGraph
        {
            get { return this._ShowGraph; }
            set
            {
                // A stale graph is rebuilt as soon as it is shown. Hiding the graph, or showing it
                // when nothing has changed, does no work.
                if (SetPropertyValue("ShowGraph", value, ref this._ShowGraph))
                {
                    if (this._GraphDependencyInvalidate)
                        OnGraphDependencyChanging();
                }
            }
        }

        public MeasureKeyObject XMeasure
        {
            get { return this._XMeasure; }
        }

        public MeasureKeyObject YMeasure
        {
            get { return this._YMeasure; }
        }
        #endregion

        #region Ctor

        public GraphUnit() : this(null) { }

        /// <summary>
        /// Starts true, so the first time the graph is shown, OnGraphUpdating runs even if no
        /// dependency has changed.
        /// </summary>
        private bool _GraphDependencyInvalidate = true;

        public GraphUnit(string id, LocalString description = null, LocalString descriptionExtended = null,
            bool isActive = true, T data = default(T))
            : base(id, description, descriptionExtended, isActive, data)
        {
            // InitGraph reads _XMeasure and _YMeasure, which InitProperties creates, so both must
            // already exist when this body runs.
            InitGraph();
        }

        protected override void InitProperties()
        {
            base.InitProperties();
            _XMeasure = new MeasureKeyObject(Mode, "X", "[X]");
            _YMeasure = new MeasureKeyObject(Mode, "Y", "[Y]");

            // Registers the description, type, transformation ratio and analog transformer of both
            // measures, eight properties in all.
            AddProperty
                (
                    _XMeasure.Description,
                    _XMeasure.Type,
                    _XMeasure.TransformationRatio,
                    _XMeasure.AnalogTransformer,
                    _YMeasure.Description,
                    _YMeasure.Type, _YMeasure.TransformationRatio,
                    _YMeasure.AnalogTransformer
                );
        }

        public override void UpdateLocalization()
        {
            base.UpdateLocalization();
            UpdateChartsNames();
        }

        #endregion

        #region Xml

        public override void SetXml(XElement element, XSerializableMode mode)
        {
            base.SetXml(element, mode);
            // Goes through the property, so a stale graph is rebuilt when the loaded value turns
            // it on. An absent attribute means the graph is hidden.
            ShowGraph = element.GetAttributeDataOrDefault<bool>("ShowGraph", false);
        }

        public override XElement GetXml(XSerializableMode mode)
        {
            XElement result = base.GetXml(mode);
            // false is the default here as well, matching the fallback in SetXml.
            result.SetDataOrDefault<bool>(this.ShowGraph, false, "@ShowGraph");
            return result;
        }

        #endregion

        #region Pivote

        /// <summary>
        /// Trace: while the graph is hidden, a factor change sets the stale flag. Setting ShowGraph
        /// to true then calls back here, which runs OnGraphUpdating and clears the flag.
        /// </summary>
        protected void OnGraphDependencyChanging()
        {
            if (_ShowGraph)
            {
                OnGraphUpdating();
                this._GraphDependencyInvalidate = false;
            }
            else this._GraphDependencyInvalidate = true;
        }

        protected abstract void OnGraphUpdating();

        private void InitGraph()
        {
            _Graph = new Chart() { ChartType = SettingsModel.Type.PolyLine };
            // Both deviation curves share the gray brush and the same localized name; only the
            // main curve keeps the default color.
            _GraphDeviationMax = new Chart() { ChartType = SettingsModel.Type.PolyLine, Color = Brush_Deviations };
            _GraphDeviationMin = new Chart() { ChartType = SettingsModel.Type.PolyLine, Color = Brush_Deviations };

            UpdateChartsNames();

            _ChartsData.isPolar = false;
            _ChartsData.Add(_Graph);
            _ChartsData.Add(_GraphDeviationMax);
            _ChartsData.Add(_GraphDeviationMin);

            SetGraphXDescription();
            SetGraphXMeasure();
            SetGraphYDescription();
            SetGraphYMeasure();

            // Only factor changes mark the curves stale. Description and type changes just relabel
            // the axes.
            _XMeasure.FactorAbsoluteChanged += Measure_FactorChanged;
            _XMeasure.Description.ValueOutChanged += XMeasure_DescriptionChanged;
            _XMeasure.Type.ValueOutChanged += XMeasure_TypeChanged;

            _YMeasure.FactorAbsoluteChanged += Measure_FactorChanged;
            _YMeasure.Description.ValueOutChanged += YMeasure_DescriptionChanged;
            _YMeasure.Type.ValueOutChanged += YMeasure_TypeChanged;
        }

        private void SetGraphXDescription()
        {
            _ChartsData.DenotationX = _XMeasure.Description.ValueOut.Data;
        }

        private void SetGraphYDescription()
        {
            _ChartsData.DenotationY = _YMeasure.Description.ValueOut.Data;
        }

        private void SetGraphXMeasure()
        {
            try
            {
                // The resource key is Measure_ followed by the measure type. A resource that is
                // not a string gives null, and any exception leaves the previous axis unit in
                // place.
                _ChartsData.MeasureX = XamlHelper.TryGetResource("Measure_" + _XMeasure.Type.ValueOut.Data) as string;
            }
            catch
            { }
        }

        private void SetGraphYMeasure()
        {
            try
            {
                _ChartsData.MeasureY = XamlHelper.TryGetResource("Measure_" + _YMeasure.Type.ValueOut.Data) as string;
            }
            catch
            { }
        }

        private void UpdateChartsNames()
        {
            // The null checks let this run before InitGraph has created the charts.
            if (_Graph != null) _Graph.Name = Localization_Characteristic.GetValue(null, false);
            if (_GraphDeviationMin != null) _GraphDeviationMin.Name = Localization_Deviation.GetValue(null, false);
            if (_GraphDeviationMax != null) _GraphDeviationMax.Name = Localization_Deviation.GetValue(null, false);
        }

        #endregion

        #region Handlers

        private void Measure_FactorChanged(object sender, EventArgs e)
        {
            OnGraphDependencyChanging();
        }

        private void XMeasure_DescriptionChanged(object sender, ValueOutArgs e)
        {
            SetGraphXDescription();
        }

        private void XMeasure_TypeChanged(object sender, ValueOutArgs e)
        {
            SetGraphXMeasure();
        }

        private void YMeasure_DescriptionChanged(object sender, ValueOutArgs e)
        {
            SetGraphYDescription();
        }

        private void YMeasure_TypeChanged(object sender, ValueOutArgs e)
        {
            SetGraphYMeasure();
        }
        #endregion
    }
}

/*
 * Adds measurement data to a generic unit. A MeasureObject built in InitProperties holds the
 * measure type, transformation ratio and analog transformer, and these are registered as unit
 * properties. The IMeasurable members forward prefix and measure queries to it. XML reading and
 * writing run the base unit first, then let MeasureData read from or add to the same element.
 */
using System;

using Ralvevel.Frameworks.Relay.Globalization;
using Ralvevel.Frameworks.Relay.Models.Measures;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Xml;
using System.Xml.Linq;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract
{
    public abstract class MeasurableUnit<T> : Unit<T>, IUnitMeasurable
    {
        public MeasurableUnit(
            string id,
            LocalString description = null, LocalString descriptionExtended = null,
            Measure measure = Measure.None,
            bool isActive = true, T data = default(T))

            : base(id, description, descriptionExtended, isActive, data)
        {
            // Runs after the base constructor, so it relies on InitProperties having already
            // created MeasureData; even the Measure.None default is written.
            MeasureData.Type.Data = measure;
        }

        Models.Measures.MeasurePrefix[] IMeasurable.GetMeasurePrefixes(Measure measure, bool? isPrimary)
        {
            return MeasureData.GetMeasurePrefixes(measure, isPrimary);
        }

        void IMeasurable.SetMeasurePrefix(Measure measure, Models.Measures.MeasurePrefix prefix, bool? isPrimary)
        {
            MeasureData.SetMeasurePrefix(measure, prefix, isPrimary);
        }

        Measure[] IMeasurable.GetMeasures()
        {
            return MeasureData.GetMeasures();
        }

        public MeasureObject MeasureData { get; private set; }

        protected override void InitProperties()
        {
            base.InitProperties();

            // DisablePrimaryValues is read only here, once, so an override takes effect only when
            // MeasureData is built.
            MeasureData = new MeasureObject(Mode, "", "",
                DisablePrimaryValues
                );

            AddProperty(
                MeasureData.Type,
                MeasureData.TransformationRatio,
                MeasureData.AnalogTransformer);
        }

        public override void SetXml(XElement element, XSerializableMode mode)
        {
            base.SetXml(element, mode);
            MeasureData.SetXml(element, mode);
        }

        public override XElement GetXml(XSerializableMode mode)
        {
            XElement xelm = base.GetXml(mode);
            MeasureData.GetXml(xelm, mode);
            return xelm;
        }

        protected virtual bool DisablePrimaryValues
        {
            get { return false; }
        }
    }
}

/*
 * Unit for a ResultMultiGraph result, with the same chart and scaling wiring as the single-graph
 * unit. It reads the graph from the unit's current ValueOut rather than from a passed value. On
 * localization it updates the base first and then pushes chart data. Value changes and scale
 * changes recompute the graph with the reduced X and Y absolute factors.
 */
using Ralvevel.Frameworks.Relay.Models.Results;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract;
using System.ComponentModel.Composition;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Results
{
    [Export(typeof(Node))]
    public class ResultMultiGraphUnit : ResultGraphUnitBase<ResultMultiGraph>
    {
        #region Ctors

        public ResultMultiGraphUnit() : this(null) { }

        public ResultMultiGraphUnit(string id, LocalString description = null, LocalString descriptionExtended = null, bool isActive = true, ResultMultiGraph data = null, string descriptionX = null, Models.Measures.Measure measureX = Models.Measures.Measure.None, string descriptionY = null, Models.Measures.Measure measureY = Models.Measures.Measure.None, string reducedDescriptionX = null, Models.Measures.Measure reducedMeasureX = Models.Measures.Measure.None, string reducedDescriptionY = null, Models.Measures.Measure reducedMeasureY = Models.Measures.Measure.None) :
            base(id,
                description ?? BaseLocalization.Unit.Result.MultiGraph(),
                descriptionExtended,
                isActive, data,
                descriptionX,
                measureX,
                descriptionY,
                measureY,
                reducedDescriptionX,
                reducedMeasureX,
                reducedDescriptionY,
                reducedMeasureY)
        { }

        #endregion

        #region Overrides

        /// <summary>
        /// The order is the reverse of the single-graph unit: base localization runs first and
        /// chart data is pushed after.
        /// </summary>
        public override void UpdateLocalization()
        {
            base.UpdateLocalization();
            SetChartsData(ValueOut.Data.ChartsData);
        }

        protected override void OnScaleChanged()
        {
            ValueOut.Data.UpdateGraph(XReducedMeasureData.FactorAbsolute, YReducedMeasureData.FactorAbsolute);
        }

        protected override void OnValueOutChangedSuccessfully(IOut<ResultMultiGraph> valueOut)
        {
            // After the base step, chart data and scaling are taken from the ValueOut property,
            // not from the valueOut parameter.
            base.OnValueOutChangedSuccessfully(valueOut);
            SetChartsData(ValueOut.Data.ChartsData);
            ValueOut.Data.UpdateGraph(XReducedMeasureData.FactorAbsolute, YReducedMeasureData.FactorAbsolute);
        }
        #endregion
    }
}

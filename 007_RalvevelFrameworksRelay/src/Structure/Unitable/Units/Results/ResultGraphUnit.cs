/*
 * Unit for a single ResultGraph result. It feeds the graph's chart data into the base unit and
 * rescales the graph with the absolute factors of the reduced X and Y measures. Chart data is
 * pushed on localization updates and after each successful value change. The graph is rescaled
 * after value changes and when the scale changes.
 */
using Ralvevel.Frameworks.Relay.Models.Results;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract;
using System.ComponentModel.Composition;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Results
{
    [Export(typeof(Node))]
    public class ResultGraphUnit : ResultGraphUnitBase<ResultGraph>
    {
        #region Ctors

        public ResultGraphUnit() : this(null) { }

        public ResultGraphUnit(string id, LocalString description = null, LocalString descriptionExtended = null, bool isActive = true, ResultGraph data = null, string descriptionX = null, Models.Measures.Measure measureX = Models.Measures.Measure.None, string descriptionY = null, Models.Measures.Measure measureY = Models.Measures.Measure.None, string reducedDescriptionX = null, Models.Measures.Measure reducedMeasureX = Models.Measures.Measure.None, string reducedDescriptionY = null, Models.Measures.Measure reducedMeasureY = Models.Measures.Measure.None) :
            base(id,
                description ?? BaseLocalization.Unit.Result.Graph(),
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

        public override void UpdateLocalization()
        {
            // Chart data is refreshed before the base update, and only when a result is present.
            if (ValueOut.Data != null)
                SetChartsData(ValueOut.Data.ChartsData);
            base.UpdateLocalization();
        }

        protected override void OnScaleChanged()
        {
            // Without a result there is nothing to rescale, so the call is skipped.
            ValueOut.Data?.UpdateGraph(XReducedMeasureData.FactorAbsolute, YReducedMeasureData.FactorAbsolute);
        }

        protected override void OnValueOutChangedSuccessfully(IOut<ResultGraph> valueOut)
        {
            // The base handling runs first. Chart data and scaling are then applied to the graph
            // carried by the incoming valueOut.
            base.OnValueOutChangedSuccessfully(valueOut);
            SetChartsData(valueOut.Data.ChartsData);
            valueOut.Data.UpdateGraph(XReducedMeasureData.FactorAbsolute, YReducedMeasureData.FactorAbsolute);
        }

        #endregion
    }
}

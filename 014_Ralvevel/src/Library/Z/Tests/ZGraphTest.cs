/*
 * Defines a composable test node that checks an impedance characteristic, plotting Z against angle
 * Ψ. FillAnalog and FillTime register parameter units whose values are derived from settings and
 * parameters. FillInterpretation builds a multi-graph result with R/X axes and alternate Z/Ψ axes.
 * FillTestDataConverter copies parameter values into keyed entries for the converter.
 * FillTestResults draws the zone-form paths as reference curves and fills the graph from results
 * keyed "GraphZfromFi_Points". It and SetPlainMode read fields assigned in the Fill methods, so
 * those must run first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;

using Ralvevel.Frameworks.Relay.Models.Graphs;
using Ralvevel.Frameworks.Relay.Models.Measures;
using Ralvevel.Frameworks.Relay.Models.Results;
using static Ralvevel.Frameworks.Relay.Models.Xrio.XrioData;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Results;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Specialized;
using Ralvevel.Frameworks.Relay.Xml;

using DalriRex.GraphView;

namespace Ralvevel.Library.Z.Tests
{
    [Category("Z")]
    [Description("ZGraphTest")]
    [Export(typeof(Node))]
    public class ZGraphTest : ZBaseTest
    {
        /// <summary>
        /// Holds the same unit as _Zf. The typed reference lets FillTestResults read the zone
        /// paths.
        /// </summary>
        private ZoneFormUnit _ZoneFormUnit;
        private ResultMultiGraphUnit _GraphUnit;
        private IUnit _Txx, _Tp, _Zf, _Ikz, _Tkz;

        public ZGraphTest() : this("ZGraphTest") { }
        public ZGraphTest(String id, LocalString description = null, LocalString descriptionExtended = null)
            : base(id, description ?? LibraryLocalization.Z.Characteristic, descriptionExtended ?? LibraryLocalization.Z.CharacteristicExt)
        {
            // Clears the derived formula on IsActiveDisabled, so that flag is not computed from a
            // formula for this test.
            IsActiveDisabled.DerivedFormula = null;
        }



        protected override void FillAnalog()
        {
            base.FillAnalog();

            _Ikz = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.I.SC(null, isActive: true), RatingI, TransformerI, derivedFormula: "{[@]Parameters.ISC}");

            var z = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.Z.Operate(null, isActive: true), RatingZ, TransformerZ, derivedFormula: "{[@]Settings.Zoperate}");
            // This formula replaces the one passed on creation. Zoperate therefore follows Z.Find
            // over the zone form at angle Phi, not the plain Zoperate setting.
            z.DerivedFormula = @"Z.Find({[@]Settings.ZoneForm},{[@]Settings.Phi})";

            // The sweep spans 30 degrees either side of Phi. For example, Phi = 75 gives a begin
            // of 45 and an end of 105.
            var phiBegin = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.Phi.Begin(null, isActive: true), null, null, null, "{[@]Settings.Phi}-30", true);
            var phiEnd = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.Phi.End(null, isActive: true), null, null, null, "{[@]Settings.Phi}+30", true);
            var phiStep = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.Phi.Step(null, isActive: true));
            // Groups begin, end and step under one wrapper unit so they are handled together.
            _ = LibraryHelper.AddUnit(Parameters, new NumericWrapper("wrapper_phi", phiBegin, phiEnd, phiStep));
            // Ties the step unit to the begin/end range it divides.
            LibraryHelper.SetAsStep(phiStep, phiBegin, phiEnd);


            // Assigns one unit to both fields. Its value follows the ZoneForm setting.
            _Zf = _ZoneFormUnit = LibraryHelper.AddUnit(Parameters, new ZoneFormUnit("ZoneForm", new LocalString("ZoneForm") { { @"ru-RU", "Форма зоны" } }, null, true, new Zone()), derivedFormula: "{[@]Settings.ZoneForm}");

            LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.Z.Accuracy(null, isActive: true));
        }



        protected override void FillTime()
        {
            _Txx = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.NL(null, true), RatingT, derivedFormula: "{[@]Parameters.TNL}");
            _Tkz = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.SC(null, true), RatingT, derivedFormula: "{[@]Parameters.TSC}");
            _Tp = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.Pause(null, true, 1), RatingT, derivedFormula: "{[@]Parameters.TPause}");
        }



        protected override void FillInterpretation()
        {
            // The main axes show R and X in resistance units, and the key "GraphZfromFi" matches
            // the points key read in FillTestResults.
            _GraphUnit = LibraryHelper.AddUnit(Results, new ResultMultiGraphUnit("GraphZfromFi", new LocalString(@"Z = f(Ψ)"), isActive: true,
                descriptionX: "R", measureX: Measure.Resistance, descriptionY: "X", measureY: Measure.Resistance, reducedDescriptionX: "R", reducedMeasureX: Measure.Resistance, reducedDescriptionY: "X", reducedMeasureY: Measure.Resistance));
            _GraphUnit.XMeasureData.AnalogTransformer.SetFormula(TransformerZ);
            _GraphUnit.YMeasureData.AnalogTransformer.SetFormula(TransformerZ);

            _GraphUnit.XAlternateMeasureData.Description.Data = "Z";
            // The alternate view plots Z against Ψ. Only the Y side is an angle, so it gets no
            // impedance transformer.
            _GraphUnit.YAlternateMeasureData.Description.Data = "Ψ";
            _GraphUnit.XAlternateMeasureData.Type.Data = Measure.Resistance;
            _GraphUnit.YAlternateMeasureData.Type.Data = Measure.Angle;
            _GraphUnit.XAlternateMeasureData.AnalogTransformer.SetFormula(TransformerZ);
            _GraphUnit.XMeasureData.AnalogTransformer.SetFormula(TransformerZ);
            _GraphUnit.YMeasureData.AnalogTransformer.SetFormula(TransformerZ);
        }



        protected override void FillTestResults(XMLTestResults results)
        {

            // Only the first zone value's paths are used. With no zone value, charts is null and
            // the graph gets no reference curves.
            Charts charts = _ZoneFormUnit.ValueOut.Data.Count > 0 ? _ZoneFormUnit.ValueOut.Data[0].myPathesCollection : null;
            PointsContainer[] pea = null;
            if (charts != null)
            {
                pea = new PointsContainer[charts.Count];
                // Starts at -1 and is incremented before each use, so the first chart lands at
                // index 0.
                int ic = -1;
                foreach (var chart in charts)
                {
                    ic++;
                    var arr = new List<System.Windows.Point>();
                    // Copies each chart's points into its own list, so each container gets a
                    // separate collection.
                    foreach (System.Windows.Point point in chart) arr.Add(point);
                    pea[ic] = new PointsContainer(arr);
                }
            }

            // pea is null when there were no charts. The measured points come from the results
            // entry "GraphZfromFi_Points".
            _GraphUnit.Data = new ResultMultiGraph(LibraryLocalization.Z.Characteristic, XMLTestResults.ToDictionary(results, "GraphZfromFi_Points"), new GraphManagerZ(pea));
        }



        protected override void FillTestDataConverter(XMLTestConverter data, Dictionary<String, Object> parameters, Dictionary<String, Object> results)
        {
            base.FillTestDataConverter(data, parameters, results);

            // Each lookup uses the Dictionary indexer, which throws KeyNotFoundException if the
            // key such as "Zoperate" or "ISC" is absent.
            data.Settings.Add("Zoperate", parameters["Zoperate"]);

            // Switches the Z(Ψ) check on. The following entries pass the test current, angle sweep
            // and accuracy under "GraphZfromFi@" keys.
            data.Parameters.Add(@"GraphZfromFi@CheckTest", "ON");
            data.Parameters.Add(@"GraphZfromFi@ITest", parameters["ISC"]);
            data.Parameters.Add(@"GraphZfromFi@FiBeg", parameters["PhiBegin"]);
            data.Parameters.Add(@"GraphZfromFi@FiEnd", parameters["PhiEnd"]);
            data.Parameters.Add(@"GraphZfromFi@FiDelta", parameters["PhiStep"]);
            data.Parameters.Add(@"GraphZfromFi@Accuracy", parameters["ZAccuracy"]);

            // The no-load, short-circuit and pause times come from the units registered in
            // FillTime.
            data.Parameters.Add(@"Time@NoLoad", parameters["TNL"]);
            data.Parameters.Add(@"Time@SC", parameters["TSC"]);
            data.Parameters.Add(@"Time@Pause", parameters["TPause"]);
        }



        public override void SetPlainMode()
        {
            base.SetPlainMode();
            // Passes null plus the five unit fields to UnitableHelper.SetIsEditable. The phi range
            // units and the accuracy unit are not included.
            UnitableHelper.SetIsEditable(null, _Tp, _Txx, _Zf, _Ikz, _Tkz);
        }
    }
}

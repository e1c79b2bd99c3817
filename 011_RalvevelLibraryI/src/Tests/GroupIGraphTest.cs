/*
 * Defines a current-versus-time graph test node that MEF exports as a Node. The Fill methods
 * register parameter units for mode, current range, timing and an output contact.
 * FillInterpretation wires a characteristic group to the units that FillMode, FillAnalog and
 * FillTime store in fields, so it must run after them or the formulas receive null.
 * FillTestDataConverter maps the parameter values by name onto the "GraphTfromI" settings and
 * parameters of the converter.
 */
using Ralvevel.Frameworks.Relay.Structure.Nodable;

namespace Ralvevel.Library.I.Tests
{
    [System.ComponentModel.Description("ComplexGraph")]
    [System.ComponentModel.Category("I")]
    [System.ComponentModel.Composition.Export(typeof(Ralvevel.Frameworks.Relay.Structure.Nodable.Node))]
    public class GroupIGraphTest : GroupIBaseTest
    {
        #region Fields

        /// <summary>
        /// Start and finish current units, kept so FillInterpretation can bind them as the
        /// characteristic group's X bounds.
        /// </summary>
        private Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic.NumericUnit XMin;
        private Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic.NumericUnit XMax;
        /// <summary>
        /// Time unit added in FillTime and bound as the characteristic group's Y maximum.
        /// </summary>
        private Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic.NumericUnit YMax;
        #endregion

        #region Builders

        public GroupIGraphTest()
            : this("GroupIGraphTest")
        { }

        /// <summary>
        /// A null description defaults to "T=f(I)", and a null extended description defaults to the
        /// library's base characteristic text; the parameterless constructor passes only the id.
        /// </summary>
        public GroupIGraphTest(string id, Ralvevel.LocalString description = null, Ralvevel.LocalString descriptionExtended = null)
            : base(id, description ?? (Ralvevel.LocalString)"T=f(I)", descriptionExtended ?? LibraryLocalization.Characteristic.Base)
        { }
        #endregion

        #region Properties

        public Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic.EnumUnit AnalogLogic { get; private set; }

        public Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic.EnumUnit AnalogType { get; private set; }

        public Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic.CharacteristicGroupUnit CharacteristicGroup { get; private set; }
        #endregion

        /////////////////////
        /// Ficheros fill ///
        /////////////////////
        #region Fill Methods

        /// @brief   Método para rellenar las componentes añadidas manualmente

        protected override void FillMode()
        {
            // Both enum units are stored in properties because the fault binding and the
            // characteristic group read them later.
            this.AnalogLogic = LibraryHelper.AddUnit(this.Parameters, LibraryFactory.Mode.AnalogLogic());
            this.AnalogType = LibraryHelper.AddUnit(this.Parameters, LibraryIFactory.Mode.AnalogType());

            // AnalogType must already exist here, because the fault unit is bound to it on the
            // next line.
            this._Fault = LibraryHelper.AddUnit(this.Parameters, LibraryIFactory.Mode.Fault());
            LibraryIFactory.SetFaultBindings(this._Fault, this.AnalogType);
            LibraryIFactory.SetFaultScheme(this._Fault, this.Scheme);
        }

        protected override void FillAnalog()
        {
            base.FillAnalog();
            LibraryHelper.AddNumericUnit(this.Parameters, LibraryFactory.I.NL(), this.RatingI, this.TransformerI);
            // The start and finish units are kept because the wrapper below and FillInterpretation
            // both reference them.
            this.XMin = LibraryHelper.AddNumericUnit(this.Parameters, LibraryFactory.I.SCstart(), this.RatingI, this.TransformerI);
            this.XMax = LibraryHelper.AddNumericUnit(this.Parameters, LibraryFactory.I.SCfinish(), this.RatingI, this.TransformerI);

            // Groups the start and finish currents under one "GroupISC" wrapper.
            LibraryHelper.AddUnit(this.Parameters, LibraryFactory.Wrapper.Numeric("GroupISC", this.XMin, this.XMax));
            // The "IStepCount" key is read back in FillTestDataConverter as the number of graph
            // points.
            LibraryHelper.AddNumericUnit(this.Parameters, LibraryFactory.Common.StepCount("IStepCount"));
        }

        protected override void FillTime()
        {
            var TNL = LibraryHelper.AddNumericUnit(this.Parameters, LibraryFactory.T.NL(), this.RatingT, null, null, "{[@]Parameters.TNL}");
            this.YMax = LibraryHelper.AddNumericUnit(this.Parameters, LibraryFactory.T.SC(null, false, 100), this.RatingT);
            var TPause = LibraryHelper.AddNumericUnit(this.Parameters, LibraryFactory.T.Pause(), this.RatingT, null, null, "{[@]Parameters.TPause}");
            // The no-load, short-circuit and pause times are wrapped together, in that order, as
            // "WrapperT".
            LibraryHelper.AddUnit(this.Parameters, LibraryFactory.Wrapper.Numeric("WrapperT", TNL, this.YMax, TPause));
        }

        protected override void FillOutContacts()
        {
            LibraryHelper.AddUnit(this.Parameters, new Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic.OutContactUnit("OutContact"));
        }
        #endregion

        /////////////////////////////
        /// Ficheros Interpretation
        /////////////////////////////
        #region Interpretation Methods

        protected override void FillInterpretation()
        {
            this.CharacteristicGroup = LibraryHelper.AddUnit(this.Parameters, LibraryIFactory.Mode.CharacteristicGroup());
            // The X measure's transformer formula comes from the same TransformerI that scales the
            // current units.
            this.CharacteristicGroup.XMeasure.AnalogTransformer.SetFormula(this.TransformerI);
            this.CharacteristicGroup.AnalogType.SetFormula(this.AnalogType);
            this.CharacteristicGroup.AnalogLogic.SetFormula(this.AnalogLogic);
            this.CharacteristicGroup.XMin.SetFormula(this.XMin);
            this.CharacteristicGroup.XMax.SetFormula(this.XMax);
            this.CharacteristicGroup.YMax.SetFormula(this.YMax);
            // Runs only after every binding above is set; X is labelled "I" in amperes and Y is
            // labelled "T" in seconds.
            Ralvevel.Library.Tests.LibraryTestHelper.FillInterpretationMultiComplexGraph(this, this.CharacteristicGroup, "I", Ralvevel.Frameworks.Relay.Models.Measures.Measure.Amp, "T", Ralvevel.Frameworks.Relay.Models.Measures.Measure.Second);
        }
        #endregion

        //////////////////////////////
        /// Ficheros TestResults
        //////////////////////////////
        #region Test Methods

        /// @brief   Rellena  lo resultados de las funciones I f(t)

        protected override void FillTestResults(Ralvevel.Frameworks.Relay.Xml.XMLTestResults results)
        {
            // Results are filled under the "GraphTfromI" name that the converter below also uses,
            // with ConvertFault passed along.
            Ralvevel.Library.Tests.LibraryTestHelper.FillResultCartesianMultiComplexGraph(this, results, "GraphTfromI", this.ConvertFault);
        }

        protected override void FillTestDataConverter(Ralvevel.Frameworks.Relay.Xml.XMLTestConverter data, System.Collections.Generic.Dictionary<string, object> parameters, System.Collections.Generic.Dictionary<string, object> results)
        {
            // The base entries are added first, and the graph-specific entries follow.
            base.FillTestDataConverter(data, parameters, results);

            // Each indexed key must be present in parameters, or the Dictionary indexer throws
            // KeyNotFoundException.
            data.Settings.Add("GraphTfromI_Formula", parameters["TSC"]);
            data.Parameters.Add("GraphTfromI@CheckTest", "ON");
            data.Parameters.Add("GraphTfromI@Init", parameters["ISCstart"]);
            data.Parameters.Add("GraphTfromI@Finish", parameters["ISCfinish"]);
            // The point count comes from the "IStepCount" unit added in FillAnalog.
            data.Parameters.Add("GraphTfromI@Npoints", parameters["IStepCount"]);
            data.Parameters.Add("GraphTfromI@TimeNoLoad", parameters["TNL"]);
        }
        #endregion
    }
}

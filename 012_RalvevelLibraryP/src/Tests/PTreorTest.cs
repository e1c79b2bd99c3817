/*
 * Defines an exported P-category test that builds its current, voltage, angle and time parameters,
 * its interpretation and its result reading. FillAnalog creates NL/SC pairs: the SC current and SC
 * voltage copy their NL units through SetFormula, and the SC angle is the NL angle turned by 180
 * degrees. FillTestDataConverter reads those parameters back by key and maps them into "Treset@"
 * and "Time@" entries. In that mapping the SC current is the initial value and the NL current the
 * final one. SetPlainMode relies on FillAnalog having already filled the two angle fields.
 */
using System.Collections.Generic;
using Ralvevel.Frameworks.Relay.Numeric;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Results;
using Ralvevel.Frameworks.Relay.Xml;
using Ralvevel.Library.Tests;

namespace Ralvevel.Library.P.Tests
{
    /// <summary>
    /// Тестирование группы приема/возврата.
    /// </summary>
    [System.ComponentModel.Composition.Export(typeof(Ralvevel.Frameworks.Relay.Structure.Nodable.Node))]
    [System.ComponentModel.Description("PTreorTest")]
    [System.ComponentModel.Category("P")]
    public class PTreorTest : PBaseTest
    {
        #region Constructors

        public PTreorTest()
            : this("PTreorTest")
        {
        }
        public PTreorTest(string id, LocalString description = null, LocalString descriptionExtended = null)
            : base(id, description ?? LibraryLocalization.T.Reor, descriptionExtended ?? LibraryLocalization.T.ReorExt)
        {

        }

        #endregion

        #region Fields

        /// <summary>
        /// Angle units are kept as fields so that SetPlainMode can change their editability later.
        /// Both stay null until FillAnalog assigns them.
        /// </summary>
        NumericUnit phinl;
        NumericUnit phisc;

        #endregion

        #region ITest implements

        protected override void FillAnalog()
        {
            base.FillAnalog();
            
            // The NL current is tied to Settings.Inom through the formula string. The SC current
            // below gets no formula string and copies this unit via SetFormula instead.
            var inl = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.I.NL(null, true), RatingI, TransformerI, null, "{[@]Settings.Inom}", true);
            var isc = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.I.SC(), RatingI, TransformerI);
            LibraryHelper.AddUnit(Parameters, LibraryFactory.Wrapper.Numeric("WrapperI", inl, isc));
            // Приравнять Ток КЗ, зависимый (неизменяемый)  к току НАгрузки.
            isc.SetFormula(inl);
            

            // The voltage pair is built like the current pair, with USC following UNL through
            // SetFormula.
            var unl = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.U.NL(null, true), RatingU, TransformerU,null, "{[@]Settings.Unom}", true);
            var usc = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.U.SC(), RatingU, TransformerU);
            usc.SetFormula(unl);
            LibraryHelper.AddUnit(Parameters, LibraryFactory.Wrapper.Numeric("WrapperT", unl, usc));

            phinl = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.Phi.NL(null, true), null, null, null, "{[@]Settings.Phi}", true);
            // The SC angle is the Phi setting turned half a circle and wrapped by the modulo. Phi
            // 70 gives 250, and Phi 200 gives 380 % 360 = 20.
            phisc = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.Phi.SC(null, true), null, null, null, "({[@]Settings.Phi} + 180) % 360", true);
            LibraryHelper.AddUnit(Parameters, LibraryFactory.Wrapper.Numeric("WrapperT", phinl, phisc));

        }

        protected override void FillTime()
        {
            // Both stage times scale a setting by 1.2 and add 0.1. For Toperate 0.5, TNL is
            // 1.2*0.5+0.1 = 0.7; TSC uses Treset the same way.
            var tnl = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.NL(null, true, 1), this.RatingT,
                derivedFormula: "1.2*{[@]Settings.Toperate} + 0.1");
            var tsc = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.SC(), RatingT,
                derivedFormula: "1.2*{[@]Settings.Treset} + 0.1");
            var tpause = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.Pause(), RatingT,
                derivedFormula: "{[@]Parameters.TPause}");
            LibraryHelper.AddUnit(Parameters, LibraryFactory.Wrapper.Numeric("WrapperT", tnl, tsc, tpause));
        }

        protected override void FillInterpretation()
        {
            // The measured value is a time in seconds, judged against Settings.TSwitch with
            // Settings.dT as the tolerance.
            LibraryTestHelper.FillInterpretationMultiNumeric(this, LibraryLocalization.T.Reor, Frameworks.Relay.Models.Measures.Measure.Second, "", RatingT,settingDerivedFormula: "{[@]Settings.TSwitch}", toleranceDerivedFormula:"{[@]Settings.dT}");
        }

        protected override void FillTestResults(XMLTestResults results)
        {
            // Reads the multi-value results stored under the Treset section. It passes removeEmpty
            // as false.
            LibraryTestHelper.FillResultMultiNumeric(this, results, "Treset", ConvertFault, removeEmpty: false);
        }
     
        protected override void FillTestDataConverter(XMLTestConverter data, Dictionary<string, object> parameters, Dictionary<string, object> results)
        {

            base.FillTestDataConverter(data, parameters, results);

            // Each key read from parameters must match a unit id; a missing key makes the
            // Dictionary indexer throw KeyNotFoundException. Current runs from ISC to INL, while
            // voltage and angle run from their NL value to their SC value.
            data.Parameters.Add("Treset@CheckTest", "ON");
            data.Parameters.Add("Treset@InitI", parameters["ISC"]);
            data.Parameters.Add("Treset@FinishI", parameters["INL"]);
            data.Parameters.Add("Treset@InitU", parameters["UNL"]);
            data.Parameters.Add("Treset@FinishU", parameters["USC"]);
            data.Parameters.Add("Treset@InitAngle", parameters["PhiNL"]);
            data.Parameters.Add("Treset@FinishAngle", parameters["PhiSC"]);
            data.Parameters.Add("Time@NoLoad", parameters["TNL"]);
            data.Parameters.Add("Time@SC", parameters["TSC"]);
            data.Parameters.Add("Time@Pause", parameters["TPause"]);

        }

        public override void SetPlainMode()
        {
            base.SetPlainMode();
            // Requires FillAnalog to have run first, otherwise phinl is null and this line throws.
            // The NL angle gets a null argument, while the SC angle uses the parameterless
            // overload.
            this.phinl.SetIsEditable(null);
            this.phisc.SetIsEditable();
        }
        #endregion

    }
}

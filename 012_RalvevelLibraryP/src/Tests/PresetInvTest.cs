/*
 * Defines an exported P-category test whose outcome is an OK or Error state for each entry rather
 * than a numeric comparison. FillAnalog builds current and voltage NL/SC pairs and an NL angle set
 * half a turn from Settings.Phi; the SC angle copies the NL angle through SetFormula.
 * FillInterpretation creates the result unit that FillTestResults later fills, so
 * FillInterpretation has to run first. FillTestDataConverter sends the angle both as the Settings
 * entry "Phi" and as the single "SresetInverse@Angle" parameter. It also sends the initial and
 * final voltage and current and the stage times.
 */
using System.Collections.Generic;
using System.Linq;
using Ralvevel.Frameworks.Relay;
using Ralvevel.Frameworks.Relay.Models.Results;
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
    [System.ComponentModel.Description("PresetInvTest")]
    [System.ComponentModel.Category("P")]
    [System.ComponentModel.Composition.Export(typeof(Ralvevel.Frameworks.Relay.Structure.Nodable.Node))]
    public class PresetInvTest : PBaseTest
    {
        #region Constructors

        public PresetInvTest()
            : this("PresetInvTest")
        {
        }
        public PresetInvTest(string id, LocalString description = null, LocalString descriptionExtended = null)
            : base(id, description ?? LibraryLocalization.P.ResetInv, descriptionExtended ?? LibraryLocalization.P.ResetInvExt)
        {

        }

        #endregion

        #region Fields
        /// <summary>
        /// Assigned in FillInterpretation and written in FillTestResults, so it is null before
        /// FillInterpretation runs.
        /// </summary>
        ResultMultiStringUnit result;
        NumericUnit phinl;
        NumericUnit phisc;
        #endregion

        #region ITest implements

        protected override void FillAnalog()
        {
            base.FillAnalog();
            // Here ISC and USC get no SetFormula, so they do not follow INL and UNL the way the
            // angle pair does.
            var inl = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.I.NL(null, true), RatingI, TransformerI, null, "{[@]Settings.Inom}", true);
            var isc = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.I.SC(), RatingI, TransformerI);
            LibraryHelper.AddUnit(Parameters, LibraryFactory.Wrapper.Numeric("WrapperI", inl, isc));

            var unl = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.U.NL(null, true), RatingU, TransformerU,null, "{[@]Settings.Unom}", true);
            var usc = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.U.SC(), RatingU, TransformerU);
            LibraryHelper.AddUnit(Parameters, LibraryFactory.Wrapper.Numeric("WrapperT", unl, usc));

            // The NL angle is Phi turned 180 degrees and wrapped by the modulo. Phi 30 gives 210,
            // and Phi 270 gives 450 % 360 = 90.
            phinl = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.Phi.NL(null, true), derivedFormula: "({[@]Settings.Phi} + 180)%360");
            phisc = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.Phi.SC());
            LibraryHelper.AddUnit(Parameters, LibraryFactory.Wrapper.Numeric("WrapperPhi", phinl, phisc));

            // Приравнять Угол КЗ, зависимый (неизменяемый)  к углу НАпряжения.
            phisc.SetFormula(phinl);
        }

        protected override void FillTime()
        {
            // NL and SC stage times share the same formula, so Toperate 0.5 gives 0.7 for both.
            var tnl = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.NL(null, true, 1), this.RatingT,
                derivedFormula: "1.2*{[@]Settings.Toperate} + 0.1");
            var tsc = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.SC(), RatingT,
                derivedFormula: "1.2*{[@]Settings.Toperate} + 0.1");
            var tpause = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.Pause(), RatingT,
                derivedFormula: "{[@]Parameters.TPause}");
            LibraryHelper.AddUnit(Parameters, LibraryFactory.Wrapper.Numeric("WrapperT", tnl, tsc, tpause));
        }

        protected override void FillInterpretation()
        {
            // Creates the result unit in Results and keeps it in a field for FillTestResults. Its
            // label comes from LibraryLocalization.P.Obr.
            this.result = LibraryHelper.AddUnit(this.Results, new ResultMultiStringUnit("Result", LibraryLocalization.P.Obr));
        }

        protected override void FillTestResults(XMLTestResults results)
        {
            // Collects the values stored under the SresetInverse section, keyed by entry name.
            var res = XMLTestResults.ToDictionary(results, "SresetInverse");
            var resD = new Dictionary<string, object>();
            foreach (var r in res)
            {
                // Only an exact zero counts as OK: 0 passes, while 0.001 or 1 is marked Error.
                // Each value must convert through ConvertTo<double> for the loop to finish.
                if (r.Value.ConvertTo<double>() == 0)
                    resD[r.Key] = ResultState.OK;
                else resD[r.Key] = ResultState.Error;
            }

            // Replaces the unit's data on each call, pairing the English and Russian message with
            // the per-entry states and passing ConvertFault along.
            this.result.Data = new ResultMultiString(LocalString.Create("No operate", 
                "Не сработало"),
                resD, 
                ConvertFault);
        }

        public override void SetPlainMode()
        {
            base.SetPlainMode();
            // Requires FillAnalog to have assigned both angle fields. The NL angle gets a null
            // argument, while the SC angle uses the parameterless overload.
            this.phinl.SetIsEditable(null);
            this.phisc.SetIsEditable();
        }

        protected override void FillTestDataConverter(XMLTestConverter data, Dictionary<string, object> parameters, Dictionary<string, object> results)
        {

            base.FillTestDataConverter(data, parameters, results);

            // PhiSC follows PhiNL through the formula set in FillAnalog. The Settings "Phi" entry
            // and the Angle parameter therefore carry the same angle, 210 for Phi 30.
            data.Settings.Add("Phi", parameters["PhiSC"]);

            data.Parameters.Add("SresetInverse@CheckTest", "ON");
            // Voltage and current each run from their NL value to their SC value. Every key must
            // exist in parameters, or the Dictionary indexer throws KeyNotFoundException.
            data.Parameters.Add("SresetInverse@Uinit", parameters["UNL"]);
            data.Parameters.Add("SresetInverse@Ufinish", parameters["USC"]);
            data.Parameters.Add("SresetInverse@Iinit", parameters["INL"]);
            data.Parameters.Add("SresetInverse@Ifinish", parameters["ISC"]);
            data.Parameters.Add("SresetInverse@Angle", parameters["PhiNL"]);
            data.Parameters.Add("Time@NoLoad", parameters["TNL"]);
            data.Parameters.Add("Time@SC", parameters["TSC"]);
            data.Parameters.Add("Time@Pause", parameters["TPause"]);

        }

        #endregion
    }
}

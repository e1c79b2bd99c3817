/*
 * Defines an exported I-category test node that finds the reset current by stepping between a
 * start and a finish current, and also reports the reset factor K. FillMode adds the TestAlgorithm
 * choice, which FillTime passes to the TPause editability formula. FillAnalog and FillTime add the
 * current range, step and time units, and FillInterpretation creates the Ireset and K result units
 * and derives the step from the tolerance. FillTestResults injects Kreset values from
 * GetKresetResult, which divides each reset result by the operate current measured by the
 * IoperateTest at the same position under the same parent. ResultK_ValueOutChanged keeps ResultK's
 * editability in line with whether its value carries a validity state.
 */
using Ralvevel.Frameworks.Relay;
using Ralvevel.Frameworks.Relay.Models.Enums;
using Ralvevel.Frameworks.Relay.Models.Measures;
using Ralvevel.Frameworks.Relay.Models.Results;
using Ralvevel.Frameworks.Relay.Numeric;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Results;
using Ralvevel.Frameworks.Relay.Xml;
using Ralvevel.Library.Tests;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;

namespace Ralvevel.Library.I.Tests
{
    [Export(typeof(Node))]
    [Description("Ireset")]
    [Category("I")]
    public class IresetTest : IBaseTest
    {
        // parameters
        // TestAlgorithm
        public EnumUnit TestAlgorithm;

        // IrunInit
        public NumericUnit IRun;

        // INoLoad
        public NumericUnit INL;

        // Iop
        public NumericUnit ISCStart;

        // Ipom
        public NumericUnit ISCFinish;

        // Ishag
        public NumericUnit ISCStep;

        // TNoLoad
        public NumericUnit TNL;

        // TShort
        public NumericUnit TSC;

        // TPause
        public NumericUnit TPause;

        // results
        // resetting current
        public NumericUnit Setting;

        // tolerance
        public ToleranceUnit Tolerance;

        // resetting factor
        public NumericUnit SettingK;

        // tolerance
        public ToleranceUnit ToleranceK;

        /// <summary>
        /// ResultK is not created here; FillInterpretation fetches it from Results by the name
        /// ResultK and subscribes to its ValueOutChanged event.
        /// </summary>
        public ResultMultiNumericUnit ResultK;

        public IresetTest(): this("IresetTest")
        {

        }

        public IresetTest(string id, LocalString description = null, LocalString descriptionExtended = null): base(id, description ?? LibraryLocalization.I.Reset, descriptionExtended ?? LibraryLocalization.I.ResetExt, true)
        {

        }

        protected override void FillMode()
        {
            // TestAlgorithm is added before base.FillMode runs. FillTime reads this field when
            // binding TPause's editability, so the field must be assigned by then.
            this.TestAlgorithm = LibraryHelper.AddUnit(this.Parameters, LibraryFactory.Mode.TestAlgorithm(null, true), null, "{[@]Parameters.TestAlgorithm}");

            base.FillMode();
        }

        protected override void FillAnalog()
        {
            base.FillAnalog();

            // INL is the short-circuit operate current kIoperateMax*Ioperate. The sweep range
            // comes from the reset setting: ISCStart uses kIresetMax*Ireset and ISCFinish uses
            // kIresetMin*Ireset, so factors 1.1 and 0.9 with Ireset 4 give 4.4 and 3.6.
            this.INL = LibraryHelper.AddNumericUnit(this.Parameters, LibraryFactory.I.SC(null, true), this.RatingI, this.TransformerI, null, "{[@]Parameters.kIoperateMax}*{[@]Settings.Ioperate}");
            this.ISCStart = LibraryHelper.AddNumericUnit(this.Parameters, LibraryFactory.I.ResetStart(null, true), this.RatingI, this.TransformerI, null, "{[@]Parameters.kIresetMax}*{[@]Settings.Ireset}", true);
            this.ISCFinish = LibraryHelper.AddNumericUnit(this.Parameters, LibraryFactory.I.ResetFinish(null, true), this.RatingI, this.TransformerI, null, "{[@]Parameters.kIresetMin}*{[@]Settings.Ireset}", true);
            // ISCStep has no rating unit and no formula; SetStepFromTolerance sets its value in
            // FillInterpretation.
            this.ISCStep = LibraryHelper.AddNumericUnit(this.Parameters, LibraryFactory.I.ResetStep(null, true), null, this.TransformerI);

            LibraryHelper.AddUnit(this.Parameters, LibraryFactory.Wrapper.Numeric("WrapperISC", new NumericUnit[] { this.ISCStart, this.ISCFinish, this.ISCStep }));
        }

        protected override void FillTime()
        {
            this.TNL = LibraryHelper.AddNumericUnit(this.Parameters, LibraryFactory.T.SC(null, true), this.RatingT, null, null, "1.2*{[@]Settings.Toperate}+0.1");
            this.TSC = LibraryHelper.AddNumericUnit(this.Parameters, LibraryFactory.T.Step(null, true), this.RatingT, null, null, "1.2*{[@]Settings.Treset}+0.1");
            this.TPause = LibraryHelper.AddNumericUnit(this.Parameters, LibraryFactory.T.Pause(null, true), this.RatingT, null, null, "{[@]Parameters.TPause}");

            LibraryHelper.AddUnit(this.Parameters, LibraryFactory.Wrapper.Numeric("WrapperT", new NumericUnit[] { this.TNL, this.TSC, this.TPause }));

            // TPause's IsEditable becomes null when TestAlgorithm is 'NoPause' and true for any
            // other algorithm.
            ItemHelper.SetFormula(this.TPause.IsEditable, this.TestAlgorithm, " == 'NoPause' ? null : true");
        }

        protected override void FillInterpretation()
        {
            LibraryTestHelper.GetInterpretationMultiNumeric(this, out this.Setting, out this.Tolerance, LibraryLocalization.I.Reset, Measure.I, "", this.RatingI, this.TransformerI, "{[@]Settings.Ireset}", "{[@]Settings.dI}");
            // The second call uses suffix K, no measure and no rating or transformer, and reads
            // Kreset and dK, because the factor is a ratio of two currents.
            LibraryTestHelper.GetInterpretationMultiNumeric(this, out this.SettingK, out this.ToleranceK, LibraryLocalization.Kr.Base, Measure.Unknown, "K", null, null, "{[@]Settings.Kreset}", "{[@]Settings.dK}");
            this.ResultK = this.Results["ResultK"] as ResultMultiNumericUnit;
            this.ResultK.IsEditable.Data = null;
            this.ResultK.ValueOutChanged += this.ResultK_ValueOutChanged;

            // This must follow the first interpretation call, because Setting and Tolerance are
            // only assigned there.
            LibraryHelper.SetStepFromTolerance(this.ISCStep, this.ISCStart, this.ISCFinish, this.Setting, this.Tolerance);
        }

        protected override void FillTestResults(XMLTestResults results)
        {
            // Kreset entries are injected before either fill, each computed from the matching
            // Ireset value by GetKresetResult, so they are already in results when the Kreset fill
            // runs.
            XMLTestResults.InjectKeyExtended(results, "Kreset", "Ireset", this.GetKresetResult);

            LibraryTestHelper.FillResultMultiNumeric(this, results, "Ireset", this.ConvertFault, "");
            LibraryTestHelper.FillResultMultiNumeric(this, results, "Kreset", this.ConvertFault, "K", true);
        }

        protected override void FillTestDataConverter(XMLTestConverter data, Dictionary<string, object> parameters, Dictionary<string, object> results)
        {
            base.FillTestDataConverter(data, parameters, results);

            data.Settings.Add("INoLoadIoperate", parameters["ISC"]);

            data.Parameters.Add("Ireset@CheckTest", "ON");
            // Pause is ON only for the algorithm value Pause; NoPause or any other value gives
            // OFF.
            data.Parameters.Add("Ireset@Pause", parameters["TestAlgorithm"].ConvertToString() == "Pause" ? "ON" : "OFF");
            // Init takes IresetFinish and Finish takes IresetStart, so the exported sweep runs
            // from the kIresetMin value toward the kIresetMax value, for example from 3.6 to 4.4.
            data.Parameters.Add("Ireset@Init", parameters["IresetFinish"]);
            data.Parameters.Add("Ireset@Finish", parameters["IresetStart"]);
            // The step is exported as a magnitude, so -0.05 and 0.05 both become 0.05.
            data.Parameters.Add("Ireset@Step", Math.Abs(parameters["IresetStep"].ConvertTo<double>()));
            data.Parameters.Add("Ireset@TimeNoLoad", parameters["TSC"]);
            data.Parameters.Add("Ireset@TimeSC", parameters["Tstep"]);
            data.Parameters.Add("Ireset@TimePause", parameters["TPause"]);
        }

        /// <summary>
        /// Returns K for one result key as a string rounded to three decimals. It returns an empty
        /// string in any of these cases: the Ireset text is not a number, the node has no parent,
        /// no paired IoperateTest or usable operate result is found, or that result's state is
        /// neither Success nor Empty.
        /// </summary>
        private string GetKresetResult(string key, string iresetResult)
        {
            double iresSucess;

            if (iresetResult.TryConvertToDouble(out iresSucess) && this.Parent != null)
            {
                // Pairing is by position: the second IresetTest under a parent uses the second
                // IoperateTest there. ElementAtOrDefault yields null when there are fewer
                // IoperateTest siblings.
                var testIOperate = this.Parent.OfType<IoperateTest>().ElementAtOrDefault(this.Parent.OfType<IresetTest>().ToList().IndexOf(this));

                if (testIOperate != null)
                {
                    var morphology = (testIOperate.Results.FirstResult as ResultMultiNumericUnit);

                    if (morphology != null && morphology.ValueOut.Data != null)
                    {
                        ResultNumeric numericResult;
                        // The operate result is looked up with every 'Fault' substring removed
                        // from the key.
                        if (morphology.ValueOut.Data.Items.TryGetValue(key.Replace("Fault", ""), out numericResult)
                            && numericResult != null)
                        {
                            //state may be empty, if search was successfull
                            if (numericResult.ResultState == ResultState.Success
                                || numericResult.ResultState == ResultState.Empty)
                            {
                                // For example, a reset current of 3.6 over a measured operate
                                // current of 4 gives 0.9.
                                return Math.Round(iresSucess / numericResult.Measurment, 3).ConvertToString();
                            }
                        }
                    }
                }
            }

            return string.Empty;
        }

        private void ResultK_ValueOutChanged(object sender, ValueOutArgs e)
        {
            var valueMulti = e.ValueOut.Data as ResultMultiNumeric;

            bool? valueMargin;
            // ResultK's IsEditable becomes true only when its value is a ResultMultiNumeric whose
            // IsValid has a value; otherwise it becomes null.
            if (valueMulti != null && valueMulti.IsValid.HasValue)
            {
                valueMargin = true;
            }
            else valueMargin = null;

            // The comparison skips writing an unchanged value. The handler is detached around the
            // write so that, if changing IsEditable raises ValueOutChanged, the handler does not
            // run again from its own change.
            if (this.ResultK.IsEditable.Data != valueMargin)
            {
                this.ResultK.ValueOutChanged -= this.ResultK_ValueOutChanged;
                this.ResultK.IsEditable.Data = valueMargin;
                this.ResultK.ValueOutChanged += this.ResultK_ValueOutChanged;
            }
        }

        public override void SetPlainMode()
        {
            base.SetPlainMode();

            // INL, the ISC range units, TNL and TSC are left out. TestAlgorithm, IRun and TPause
            // get the null along with both result pairs.
            UnitableHelper.SetIsEditable(null, this.TestAlgorithm, this.IRun, this.TPause, this.Setting, this.Tolerance, this.SettingK, this.ToleranceK);
        }
    }
}

/*
 * Defines an exported I-category test node whose result is checked against the Toperate setting.
 * Its parameters pair a no-load current and time with a short-circuit current and time. FillAnalog
 * and FillTime each add two formula-derived numeric units to Parameters and group them in a
 * wrapper. FillInterpretation creates the Setting and Tolerance result units from Toperate and dT,
 * and FillTestResults reads values under the Toperate key. FillTestDataConverter copies the four
 * parameter values into converter keys prefixed Toperate@.
 */
using Ralvevel.Frameworks.Relay.Models.Measures;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using Ralvevel.Frameworks.Relay.Xml;
using Ralvevel.Library.Tests;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic;
using System;

namespace Ralvevel.Library.I.Tests
{
    [Export(typeof(Node))]
    [Description("Toperate")]
    [Category("I")]
    public class IToperateTest : IBaseTest
    {
        //INL
        public NumericUnit INL;

        //единичная проверка точки срабатывания
        public NumericUnit ISC;

        //Tcr
        public NumericUnit TNL;

        //similar for operate and reset
        public NumericUnit TSC;

        //results
        public NumericUnit Setting;

        /// <summary>
        /// Setting and Tolerance are not created here; FillInterpretation assigns both through out
        /// parameters.
        /// </summary>
        public ToleranceUnit Tolerance;

        public IToperateTest(): this("IToperateTest")
        {

        }

        /// <summary>
        /// Null descriptions fall back to the localized Operate texts, and the parameterless
        /// constructor above supplies the id IToperateTest.
        /// </summary>
        public IToperateTest(string id, LocalString description = null, LocalString descriptionExtended = null): base(id, description ?? LibraryLocalization.T.Operate, descriptionExtended ?? LibraryLocalization.T.OperateExt, true)
        {

        }

        protected override void FillAnalog()
        {
            base.FillAnalog();

            // INL is 0 unless Settings.AnalogLogic is 'Min'. In that case it is the larger of
            // kIoperateMin*Ioperate and kIresetMin*Ireset; for example, 0.8*5 = 4 against 0.9*4 =
            // 3.6 gives 4.
            this.INL = LibraryHelper.AddNumericUnit(this.Parameters, LibraryFactory.I.NL(null, true), this.RatingI, this.TransformerI, null, "{[@]Settings.AnalogLogic} != 'Min' ? 0 : Math.Max({[@]Parameters.kIoperateMin}*{[@]Settings.Ioperate}, {[@]Parameters.kIresetMin}*{[@]Settings.Ireset})");
            this.ISC = LibraryHelper.AddNumericUnit(this.Parameters, LibraryFactory.I.SC(null, true), this.RatingI, this.TransformerI, null, "{[@]Parameters.kIoperateMax}*{[@]Settings.Ioperate}", true);

            LibraryHelper.AddUnit(this.Parameters, LibraryFactory.Wrapper.Numeric("WrapperI", new NumericUnit[] { this.INL, this.ISC }));
        }

        protected override void FillTime()
        {
            this.TNL = LibraryHelper.AddNumericUnit(this.Parameters, LibraryFactory.T.NL(null, true), this.RatingT, null, null, "{[@]Parameters.TNL}");
            // TSC adds 20% and 0.1 to the operate setting, so Toperate 0.5 gives 1.2*0.5+0.1 =
            // 0.7.
            this.TSC = LibraryHelper.AddNumericUnit(this.Parameters, LibraryFactory.T.SC(null, true), this.RatingT, null, null, "1.2*{[@]Settings.Toperate}+0.1");

            LibraryHelper.AddUnit(this.Parameters, LibraryFactory.Wrapper.Numeric("WrapperT", new NumericUnit[] { this.TNL, this.TSC }));
        }

        protected override void FillInterpretation()
        {
            LibraryTestHelper.GetInterpretationMultiNumeric(this, out this.Setting, out this.Tolerance, LibraryLocalization.T.Operate, Measure.T, "", this.RatingT, null, "{[@]Settings.Toperate}", "{[@]Settings.dT}");
        }

        protected override void FillTestResults(XMLTestResults results)
        {
            LibraryTestHelper.FillResultMultiNumeric(this, results, "Toperate", this.ConvertFault, "");
        }

        protected override void FillTestDataConverter(XMLTestConverter data, Dictionary<string, object> parameters, Dictionary<string, object> results)
        {
            base.FillTestDataConverter(data, parameters, results);

            // The parameters dictionary is read by the names INL, ISC, TNL and TSC, and a missing
            // name makes the indexer throw KeyNotFoundException. CheckTest is always exported as
            // ON.
            data.Parameters.Add("Toperate@CheckTest", "ON");
            data.Parameters.Add("Toperate@Init", parameters["INL"]);
            data.Parameters.Add("Toperate@Finish", parameters["ISC"]);
            data.Parameters.Add("Toperate@TimeNoLoad", parameters["TNL"]);
            data.Parameters.Add("Toperate@TimeSC", parameters["TSC"]);
        }

        public override void SetPlainMode()
        {
            base.SetPlainMode();

            // ISC and TSC are left out of this call, so only INL, TNL and the two result units get
            // the null passed here.
            UnitableHelper.SetIsEditable(null, this.INL, this.TNL, this.Setting, this.Tolerance);
        }
    }
}

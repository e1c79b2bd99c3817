/*
 * Forms the abstract base for P relay tests. FillMode creates the analog type and fault units and
 * chains formulas so that the fault value, its editability, hidden items and the scheme follow the
 * analog type. FillAnalog adds frequency and power voltage. FillTestDataConverter copies these
 * values into the XML test data. SetPlainMode drops the formula links and resets editability.
 * Fault, Freq and upower are assigned only in FillMode and FillAnalog, so SetPlainMode and
 * ConvertFault need those to have run first.
 */
using System;
using S=Ralvevel.Library.P.LibraryPFactory.Mode;
using System.ComponentModel.Composition;
using Ralvevel.Frameworks.Relay;
using Ralvevel.Frameworks.Relay.Models.Enums;
using Ralvevel.Frameworks.Relay.Models.Schemes;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units;
using Ralvevel.Library.P.Containers;
using Ralvevel.Library.Tests;
using Ralvevel.Frameworks.Relay.Collections.ObjectModel;
using Ralvevel.Frameworks.Relay.Structure.Unitable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Results;
using Ralvevel.Frameworks.Relay.Xml;
using System.Collections.Generic;

namespace Ralvevel.Library.P.Tests
{
    [Export(typeof(Node))]
    public abstract class PBaseTest : StandartTest
    {
        public double m_dMaxI = 36.0, m_dMaxU = 120.0;
        public PBaseTest() : this(null) { }

        /// <summary>
        /// Static, so these two values are shared by all test instances rather than kept per test.
        /// </summary>
        public static double dResultUcp, dResultIcp;

        public PBaseTest(String id, LocalString description = null, LocalString descriptionExtended = null) : base(id, description, descriptionExtended)
        {
            // Ties this test to DefendP as its parent type.
            DerivedParentType = typeof(DefendP);
        }

        public EnumUnit AnalogType {get;private set;}
        private EnumCollectionUnit Fault;

        public ResultNumericUnit Result;
        public ToleranceUnit Tolerance;
        public NumericUnit Setting;

        private NumericUnit Freq;
        private NumericUnit upower;

        public ResultNumericUnit ResultS;
        public ToleranceUnit ToleranceS;
        public NumericUnit SettingS;

        public NumericUnit SettingK;
        public ToleranceUnit ToleranceK;
        public ResultNumericUnit ResultK;

        protected override void FillMode()
        {
            AnalogType = Parameters.AddUnit(LibraryPFactory.Mode.AnalogType(), null, "{[@]Settings.AnalogType}");
            AnalogType.IsEditable.DerivedFormula = "null";
            Fault = Parameters.AddUnit(LibraryPFactory.Mode.Fault(), null, "{[@]Parameters.Fault}");
            // The fault value is computed by P.FaultConvert: "Phase" yields "powerUabOutUcIc" and
            // "U1" yields "ABC".
            Fault.SetFormula("P.FaultConvert(",AnalogType,")");
            Fault.IsEditable.SetFormula(AnalogType,"!= 'U1'");
            // HiddenItems becomes '!ABC' for "U1" and 'ABC' otherwise, paired with the fault that
            // P.FaultConvert picks.
            Fault.HiddenItems.SetFormula(AnalogType, "== 'U1' ? '!ABC': 'ABC'");
            Scheme.EnumLimiter.Add(SchemeItem.System("P_power", LibraryLocalization.Scheme.P_power));
            // For "U1" the scheme is empty; otherwise it is "P_power", which only works because
            // that item was added to the limiter on the line before.
            Scheme.SetFormula( AnalogType, " == 'U1' ? '' : 'P_power'");
        }

        protected override void FillAnalog()
        {
                Freq = Parameters.AddNumericUnit(LibraryFactory.F.Base(null, true, 50.0), RatingF, null, null, "{[@]Settings.Freq}");
                upower = Parameters.AddNumericUnit(LibraryFactory.U.Power(null, true, 0), null, null, null, "{[@]Parameters.Upower}");
                // Power voltage becomes editable (true) whenever the fault is not "ABC"; for "ABC"
                // the flag is null.
                upower.IsEditable.SetFormula(Fault," != 'ABC'?true:null");
        }

        protected override void FillTemplate()
        {
            base.FillTemplate();
        }

        public double GetValParam(string st)
        {
            return Parameters.GetChild<IItem>(st).ValueOut.Data.ConvertTo<double>();
        }

        protected override string GetReleName()
        {
            return "ReleP";
        }

        protected override void FillTestDataConverter(XMLTestConverter data, Dictionary<string, object> parameters, Dictionary<string, object> results)
        {
            base.FillTestDataConverter(data, parameters, results);
            // The dictionary indexer throws KeyNotFoundException if "Freq", "Upower" or "Fault" is
            // absent, and a Fault value that is not an EnumCollection reaches FillFaults as null.
            data.Settings.Add("Freq", parameters["Freq"]);
            data.Settings.Add("Upower", parameters["Upower"]);
            LibraryHelper.FillFaults(data.Parameters, parameters["Fault"] as EnumCollection);
        }

        protected LocalString ConvertFault(string key)
        {
            return LibraryTestHelper.ConvertFault(Fault, key);
        }

        public override void SetPlainMode()
        {
            base.SetPlainMode();
            // Removes the formulas set in FillMode, so the fault's editability and hidden items
            // stop following AnalogType.
            Fault.IsEditable.DerivedFormula=null;
            Fault.HiddenItems.DerivedFormula = null;
            upower.IsEditable.SetData(null);
            // The Setting and Tolerance lookups use as, so a value that is not IUnitable is passed
            // on as null.
            UnitableHelper.SetIsEditable(null, Freq, Fault, Parameters["Setting"] as IUnitable, Parameters["Tolerance"] as IUnitable);
        }
    }
}

/*
 * Sets up a relay test of the operating impedance at a given line angle. FillAnalog creates the
 * angle unit and keeps it in the typed Phi field, because FillInterpretation builds the setting's
 * formula from its node path. The expected setting is found by Z.Find on the zone form at that
 * angle, with tolerance from Settings.dZ. Results are read under the "Zoperate" key, and the
 * converter gets the angle, setting, current, accuracy and times.
 */
namespace Ralvevel.Library.Z.Tests
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;

    using Ralvevel.Library.Tests;

    using Frameworks.Relay.Models.Graphs;
    using Frameworks.Relay.Models.Measures;
    using Frameworks.Relay.Models.Results;
    using static Frameworks.Relay.Models.Xrio.XrioData;
    using Frameworks.Relay.Structure.Nodable;
    using Frameworks.Relay.Structure.Nodable.Paths;
    using Frameworks.Relay.Structure.Unitable;
    using Frameworks.Relay.Structure.Unitable.Containers.Abstract;
    using Frameworks.Relay.Structure.Unitable.Containers.Basic;
    using Frameworks.Relay.Structure.Unitable.Units;
    using Frameworks.Relay.Structure.Unitable.Units.Basic;
    using Frameworks.Relay.Structure.Unitable.Units.Results;
    using Frameworks.Relay.Structure.Unitable.Units.Specialized;
    using Frameworks.Relay.Xml;

    [Category("Z")]
    [Export(typeof(Node))]
    [Description("Zoperate")]
    public class ZoperateTest : ZBaseTest
    {
        #region Срабатывание Zc;
        public const string Id = "ZoperateTest";

        public ZoperateTest() : this(Id) {}

        /// <summary>Initializes a new instance of the <see cref="ZoperateTest" /> class.</summary>
        public ZoperateTest(string id, LocalString description = null, LocalString descriptionExtended = null)
            : base(id, description ?? LibraryLocalization.Z.Operate, descriptionExtended ?? LibraryLocalization.Z.OperateExt) {}
        #region Parameters

        /// <summary>
        /// FillInterpretation reads this field to build the path, so FillAnalog must have set it
        /// first.
        /// </summary>
        NumericUnit Phi;
        protected override void FillAnalog()
        {
            base.FillAnalog();
            this._Ikz = this.Parameters.AddNumericUnit(LibraryFactory.I.SC(), this.RatingI, this.TransformerI, null, "{[@]Parameters.ISC}");
            // The same unit is kept both as IUnit for SetPlainMode and as NumericUnit for the path
            // lookup.
            this._Phi = Phi = this.Parameters.AddNumericUnit(LibraryFactory.Phi.UI(), derivedFormula: "{[@]Settings.Phi}");
            
            this.Parameters.AddNumericUnit(LibraryFactory.Z.Accuracy());
        }

        protected override void FillTime()
        {
            this._Txx = this.Parameters.AddNumericUnit(LibraryFactory.T.NL(), this.RatingT, derivedFormula: "{[@]Parameters.TNL}");
            this._Tkz = this.Parameters.AddNumericUnit(LibraryFactory.T.SC(), this.RatingT, derivedFormula: "{[@]Parameters.TSC}");
            this._Tpause = this.Parameters.AddNumericUnit(LibraryFactory.T.Pause(), this.RatingT, derivedFormula: "{[@]Parameters.TPause}");
        }

        #endregion

        #region Interpretation

        private IUnit _Txx;
        private IUnit _Tpause;
        private IUnit _Ikz;
        private IUnit _Tkz;
        private IUnit _Phi;

        protected override void FillInterpretation()
        {
            NumericUnit zop;
            ToleranceUnit tolerance;
            // Creates the setting unit in ohms, scaled by RatingZ and TransformerZ. The tolerance
            // unit comes back too but isn't used further here.
            this.GetInterpretationMultiNumeric(out zop, out tolerance, LibraryLocalization.Z.Operate, Measure.Ohms, "", this.RatingZ, 
                this.TransformerZ, toleranceDerivedFormula: "{[@]Settings.dZ}");
            // Replaces the setting's formula with a zone-form lookup at the angle, giving
            // Z.Find({[@]Settings.ZoneForm},{path}). Here path is the node path from the setting
            // unit to Phi.
            zop.DerivedFormula =
                "Z.Find({[@]Settings.ZoneForm},{"
                + NodePath.GetPath(zop, Phi) + "})";
        }

        protected override void FillTestResults(XMLTestResults results)
        {
            // The key "Zoperate" names the result entries that fill the numeric result.
            this.FillResultMultiNumeric(results, "Zoperate");
        }

        #endregion Interpretation

        #region Plain Data

        protected override void FillTestDataConverter(XMLTestConverter data, Dictionary<string, object> parameters, Dictionary<string, object> results)
        {
            base.FillTestDataConverter(data, parameters, results);
            data.Rele.Add("@LineAngle", parameters["Phi"]);
            // The expected setting derived by Z.Find is sent as the relay's Zoperate value.
            data.Settings.Add("Zoperate", parameters["Setting"]);
            data.Parameters.Add("Zoperate@CheckTest", "ON");
            data.Parameters.Add("Zoperate@ITest", parameters["ISC"]);
            data.Parameters.Add("Zoperate@Accuracy", parameters["ZAccuracy"]);
            data.Parameters.Add("Time@NoLoad", parameters["TNL"]);
            data.Parameters.Add("Time@SC", parameters["TSC"]);
            data.Parameters.Add("Time@Pause", parameters["TPause"]);
        }
        #endregion Plain Data

        public override void SetPlainMode()
        {
            base.SetPlainMode();
            // Applies SetIsEditable with null to the three times, the current and the angle. The
            // accuracy unit is left out.
            UnitableHelper.SetIsEditable(null, this._Txx, this._Tpause, this._Ikz, this._Tkz, this._Phi);
        }
    }
    #endregion
}

/*
 * Sets up a relay test of a polygonal zone's offset, expressed as a percentage of the operate
 * impedance. The operate impedance and line angle are derived from the zone form's 'Z' and 'Ang'
 * values. The expected setting is 100 times the zone form's 'Off' value. FillTestResults converts
 * the measured Zoffs to a percentage of the Zoperate unit's value before filling the numeric
 * result. FillTestDataConverter passes the angle, operate impedance and setting to the converter
 * together with the current and times.
 */
namespace Ralvevel.Library.Z.Tests
{
    using System;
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


    [Export(typeof(Node))]
    [Category("Z")]
    [Description(Id)]
    public class ZoffTest : ZBaseTest
    {
        #region Полигональное смещение зоны;
        public const string Id = "ZoffTest";

        public ZoffTest() : this(Id) {}

        /// <summary>Initializes a new instance of the <see cref="ZoffTest" /> class.</summary>
        public ZoffTest(string id, LocalString description = null, LocalString descriptionExtended = null)
            : base(id, description ?? LibraryLocalization.Z.Offset, descriptionExtended ?? LibraryLocalization.Z.OffsetExt)
        {
            // The formula gives true when the zone form's 'polygon' parameter is true, and null
            // otherwise.
            this.IsActiveDisabled.DerivedFormula = "Z.Get_Param({[@]Settings.ZoneForm},'polygon') ? true : null";
        }

        #region Parameters

        /// <summary>
        /// Adds nothing beyond the base mode units.
        /// </summary>
        protected override void FillMode()
        {
            base.FillMode();
        }

        protected override void FillAnalog()
        {
            base.FillAnalog();
            // Kept in no field. FillTestResults finds it by the name "Zoperate" in Parameters, so
            // that name has to stay as it is.
            this.Parameters.AddNumericUnit(LibraryFactory.Z.Operate(), this.RatingZ, this.TransformerZ, derivedFormula: "Z.Get_Param({[@]Settings.ZoneForm},'Z')");
            this._Ikz = this.Parameters.AddNumericUnit(LibraryFactory.I.SC(), this.RatingI, this.TransformerI, null, "{[@]Parameters.ISC}");
            // Set to stay active while derived from the zone form's 'Ang'.
            this._Phi = this.Parameters.AddNumericUnit(LibraryFactory.Phi.UI(), derivedFormula: "Z.Get_Param({[@]Settings.ZoneForm},'Ang')", stayActiveOnDerived: true);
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
            // Both setting and result are percentages: an 'Off' of 0.25 gives a setting of 25. The
            // tolerance comes from Settings.dZoffs.
            this.FillInterpretationMultiNumeric(LibraryLocalization.Z.Offset, Measure.Percents, settingDerivedFormula: "100*Z.Get_Param({[@]Settings.ZoneForm},'Off')", toleranceDerivedFormula: "{[@]Settings.dZoffs}");
        }

        protected override void FillTestResults(XMLTestResults results)
        {
            // Adds a ZoffsP entry computed from Zoffs: Zoffs 2 with Zoperate 8 gives
            // round(2/8*100, 3) = 25. The cast to NumericUnit throws if Zoperate is missing.
            XMLTestResults.InjectNumericKey(results, "ZoffsP", "Zoffs",
                Zoffs => Math.Round(Zoffs / (this.Parameters["Zoperate"] as NumericUnit).ValueOut.Data
                                   * 100, 3));
            this.FillResultMultiNumeric(results, "ZoffsP");
        }

        #endregion

        #region Plain Data

        protected override void FillTestDataConverter(XMLTestConverter data, Dictionary<string, object> parameters, Dictionary<string, object> results)
        {
            base.FillTestDataConverter(data, parameters, results);
            // The line angle goes under the relay data, and the operate impedance under settings.
            // The "Setting" parameter is sent as the offset value under test.
            data.Rele.Add("@LineAngle", parameters["Phi"]);
            data.Settings.Add("Zoperate", parameters["Zoperate"]);
            data.Parameters.Add("Zoffs@CheckTest", "ON");
            data.Parameters.Add("Zoffs@ITest", parameters["ISC"]);
            data.Parameters.Add("Zoffs@Value", parameters["Setting"]);
            data.Parameters.Add("Time@NoLoad", parameters["TNL"]);
            data.Parameters.Add("Time@SC", parameters["TSC"]);
            data.Parameters.Add("Time@Pause", parameters["TPause"]);
        }
        #endregion

        public override void SetPlainMode()
        {
            base.SetPlainMode();
            // Applies SetIsEditable with null to the current, angle and the three time units kept
            // in fields.
            UnitableHelper.SetIsEditable(null, this._Tpause, this._Txx, this._Ikz, this._Tkz, this._Phi);
        }
    }
    #endregion
}

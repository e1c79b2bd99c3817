/*
 * Builds a distance-zone test that checks a relay's impedance characteristic along the sides of
 * its zone figure. Parameters, time settings and a result graph are registered through the Fill
 * overrides. FillTestDataConverter then writes either a side-line test or a point test into the
 * converter parameters, depending on the first figure's LinePointType. FillTestResults later reads
 * back the results under the matching key. It passes the zone outlines and the angle groups queued
 * in PhiList to GraphManagerZ, so the converter step must run first for those groups to exist.
 */
namespace Ralvevel.Library.Z.Tests {
    using Ralvevel;
    using Ralvevel.Frameworks.Relay.Models.Graphs;
    using Ralvevel.Frameworks.Relay.Models.Measures;
    using Ralvevel.Frameworks.Relay.Models.Results;
    using static Ralvevel.Frameworks.Relay.Models.Xrio.XrioData;
    using Ralvevel.Frameworks.Relay.Structure.Nodable;
    using Ralvevel.Frameworks.Relay.Structure.Unitable;
    using Ralvevel.Frameworks.Relay.Structure.Unitable.Units;
    using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Results;
    using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Specialized;
    using Ralvevel.Frameworks.Relay.Xml;
    using DalriRex.GraphView;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Composition;

    /// <summary>
    /// Exported to MEF as a Node, so the test can be discovered without a direct reference.
    /// </summary>
    [Export(typeof(Node))]
    [Description("ZGraphFSideLine")]
    [Category("Z")]
    public class ZGraphFSideLine : ZBaseTest {
        private ResultMultiGraphUnit _GraphUnit;
        /// <summary>
        /// Holds the same object as _Zf; this typed field is used to read the zone's ValueOut.
        /// </summary>
        private ZoneFormUnit _ZoneFormUnit;
        private IUnit _Txx;
        private IUnit _Zf;
        private IUnit _Tp;
        private IUnit _Ikz;

        public ZGraphFSideLine()
            : this("ZGraphFSideLine") {
        }

        /// <summary>
        /// Each queued list holds pairs of test-point index and element angle for one zone element.
        /// It is filled in FillTestDataConverter and handed to GraphManagerZ in FillTestResults.
        /// </summary>
        private Queue<List<Tuple<int, double>>> PhiList = new Queue<List<Tuple<int, double>>>();

        public ZGraphFSideLine(string id, LocalString description = null, LocalString descriptionExtended = null)
            : base(id, description ?? LibraryLocalization.Z.CharacteristicFromSideLine, descriptionExtended ?? LibraryLocalization.Z.CharacteristicFromSideLineExt) {
            // This formula sets IsActiveDisabled to true when Z.Get_Param on the ZoneForm setting
            // with 'polygon' evaluates false, and to null otherwise.
            IsActiveDisabled.DerivedFormula = "!Z.Get_Param({[@]Settings.ZoneForm},'polygon') ? true : null";
        }

        protected override void FillAnalog() {
            base.FillAnalog();

            // The chained assignment stores one ZoneFormUnit in both fields.
            _Zf = _ZoneFormUnit = LibraryHelper.AddUnit<ZoneFormUnit>(Parameters, new ZoneFormUnit("ZoneForm", new LocalString("ZoneForm") { { "ru-RU", "Форма зоны" } }, null, true, new Zone()), derivedFormula: "{[@]Settings.ZoneForm}");
            _Ikz = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.I.SC(), RatingI, TransformerI, derivedFormula: "{[@]Parameters.ISC}");

            LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.Z.Accuracy());
            LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.Phi.Accuracy());
        }

        protected override void FillTime() {
            _Txx = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.NL(), RatingT, derivedFormula: "{[@]Parameters.TNL}");
            // The short-circuit time is derived from the operate time. For example, Toperate 0.5
            // gives 1.2*0.5+0.1 = 0.7.
            LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.SC(null, true, 0d), RatingT, derivedFormula: "1.2*{[@]Settings.Toperate}+0.1");
            _Tp = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.Pause(), RatingT, derivedFormula: "{[@]Parameters.TPause}");
        }

        protected override void FillInterpretation() {
            _GraphUnit = LibraryHelper.AddUnit<ResultMultiGraphUnit>(Results, new ResultMultiGraphUnit("GraphZfromFi", LibraryLocalization.Z.CharacteristicFromSideLine, null, true, null, "Ψ", Measure.Degree, "Ψизм", Measure.Degree));
        }

        protected override void FillTestResults(XMLTestResults results) {
            // Only the first zone entry's path collection is drawn. If there is no data, the
            // outline stays null.
            Charts outChharts = (_ZoneFormUnit.ValueOut.Data.Count > 0) ? _ZoneFormUnit.ValueOut.Data[0].myPathesCollection : null;
            PointsContainer[] mrsZoneStrct = null;
            if (outChharts != null) {
                mrsZoneStrct = new PointsContainer[outChharts.Count];
                // The counter starts at -1 and is incremented before use, so the first chart fills
                // slot 0.
                int i = -1;
                foreach (Chart chart in outChharts) {
                    i++;
                    List<System.Windows.Point> points = new List<System.Windows.Point>();
                    foreach (PointEx pt in chart) {
                        points.Add((System.Windows.Point)pt);
                    }
                    // Each chart becomes one outline made of WPF points, converted from PointEx by
                    // an explicit cast.
                    mrsZoneStrct[i] = new PointsContainer(points);
                }
            }
            string keyPoints = "GraphZfromFi4_Points";
            // The key must match the prefix written in FillTestDataConverter: TestZonLine for
            // side-line zones, and GraphZfromFi4 otherwise.
            if ((_ZoneFormUnit != null) && (_ZoneFormUnit.ValueOut != null) && (_ZoneFormUnit.ValueOut.Data != null) && (_ZoneFormUnit.ValueOut.Data.Count > 0) && (_ZoneFormUnit.ValueOut.Data[0].LinePointType == true)) {
                keyPoints = "TestZonLine_Points";
            }

            _GraphUnit.Data = new ResultMultiGraph(LibraryLocalization.Z.CharacteristicFromSideLine,
                XMLTestResults.ToDictionary(results, keyPoints, false), new GraphManagerZ(mrsZoneStrct, null, true, PhiList));
        }

        protected override void FillTestDataConverter(XMLTestConverter data, Dictionary<string, object> parameters, Dictionary<string, object> results) {
            base.FillTestDataConverter(data, parameters, results);
            // The indexer throws KeyNotFoundException if "ZoneForm" is absent. The as-cast yields
            // null for a value of another type, which skips both test branches.
            Zone zn = parameters["ZoneForm"] as Zone;
            if ((zn != null) && (zn.Count > 0)) {
                if (zn[0].LinePointType == true) {
                    data.Parameters.Add("TestZonLine@CheckTest", "ON");
                    data.Parameters.Add("TestZonLine@ITest", parameters["ISC"]);
                    string As = "",
                        An = "",
                        Ae = "",
                        P = "";
                    // Groups test-point indices by the element they lie on, so each element's
                    // angles reach PhiList as one list.
                    Dictionary<Zone.Figure.Element, List<Tuple<int, double>>> phiDictFrst = new Dictionary<Zone.Figure.Element, List<Tuple<int, double>>>();
                    foreach (Zone.Figure.VektorElem vect in zn[0].TestPoints) {
                        // IndexOf returns the first match, so a vector that appears twice gets its
                        // first index both times.
                        int ndx = zn[0].TestPoints.IndexOf(vect);
                        Zone.Figure.Element elem = vect.Elemlabel;
                        if (!phiDictFrst.ContainsKey(elem)) { phiDictFrst.Add(elem, new List<Tuple<int, double>>()); }
                        phiDictFrst[elem].Add(new Tuple<int, double>(ndx, vect.Elemlabel.Angle));
                        As += Math.Round(vect.Mag, 5) + ";";
                        // Converts the phase from radians to degrees, for example π/2 to 90. Every
                        // value is rounded to 5 decimals and followed by ";". The number format
                        // follows the current culture.
                        An += Math.Round(vect.Phase * (180.0 / Math.PI), 5) + ";";
                        Ae += Math.Round(vect.VektorEnd.Mag, 5) + ";";
                        P += Math.Round(vect.VektorEnd.Phase * (180.0 / Math.PI), 5) + ";";
                    }
                    foreach (KeyValuePair<Zone.Figure.Element, List<Tuple<int, double>>> keyValuePair in phiDictFrst) {
                        // Enqueues a copy of each group, so the queued lists do not share storage
                        // with the dictionary.
                        PhiList.Enqueue(new List<Tuple<int, double>>(keyValuePair.Value));
                    }
                    data.Parameters.Add("TestZonLine@ZBeg", As);
                    data.Parameters.Add("TestZonLine@AngleBeg", An);
                    data.Parameters.Add("TestZonLine@ZEnd", Ae);
                    data.Parameters.Add("TestZonLine@AngleEnd", P);
                }
                else {
                    data.Parameters.Add("GraphZfromFi4@CheckTest", "ON");
                    data.Parameters.Add("GraphZfromFi4@ITest", parameters["ISC"]);
                    data.Parameters.Add("GraphZfromFi4@Accuracy", parameters["ZAccuracy"]);
                    data.Parameters.Add("GraphZfromFi4@FiAccuracy", parameters["PhiAccuracy"]);
                    data.Parameters.Add("GraphZfromFi4@AddFirstCycleForResetRele", "OFF");

                    string val = "";
                    // When there are no test points, Points is sent as an empty string.
                    if (zn[0].TestPoints.Count > 0) {
                        foreach (Zone.Figure.VektorElem vect in zn[0].TestPoints) {
                            string sstate = vect.TestingType;
                            // Maps the testing-direction labels to codes: -Z to 0, +Z to 1, +Ψ to
                            // 2 and -Ψ to 3. For example, X 1.5, Y 30 and "+Z" append "1.5;30;1;".
                            // A null TestingType would throw here.
                            sstate = sstate.Replace("-Z", "0");
                            sstate = sstate.Replace("+Z", "1");
                            sstate = sstate.Replace("+Ψ", "2");
                            sstate = sstate.Replace("-Ψ", "3");
                            val += vect.X + ";" + vect.Y + ";" + sstate + ";";
                        }
                    }
                    data.Parameters.Add("GraphZfromFi4@Points", val);
                }
            }
            // The time parameters are added even when no zone was found. These keys must be
            // present in parameters, or the indexer throws.
            data.Parameters.Add("Time@NoLoad", parameters["TNL"]);
            data.Parameters.Add("Time@SC", parameters["TSC"]);
            data.Parameters.Add("Time@Pause", parameters["TPause"]);
        }

        public override void SetPlainMode() {
            base.SetPlainMode();
            // Passes the four units created in the Fill methods to SetIsEditable with a null first
            // argument. Those methods must already have run, or the fields are still null.
            UnitableHelper.SetIsEditable(null, _Tp, _Txx, _Zf, _Ikz);
        }
    }
}

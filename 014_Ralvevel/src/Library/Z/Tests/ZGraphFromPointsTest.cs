/*
 * Sets up a relay test of a zone characteristic checked point by point, with its parameters, graph
 * result and converter data. FillAnalog and FillTime register the parameter units and keep some of
 * them in fields. FillInterpretation creates the result graph unit, which FillTestResults later
 * fills, so interpretation has to be set up before results are read. FillTestResults gives the
 * graph both the zone's own paths and the XML results. The results are read under one of two keys,
 * chosen by the first zone entry's LinePointType flag, and FillTestDataConverter writes its block
 * under the matching name.
 */
namespace Ralvevel.Library.Z.Tests
{
    using Frameworks.Relay.Models.Graphs;
    using Frameworks.Relay.Models.Measures;
    using Frameworks.Relay.Models.Results;
    using static Frameworks.Relay.Models.Xrio.XrioData;
    using Frameworks.Relay.Structure.Nodable;
    using Frameworks.Relay.Structure.Unitable;
    using Frameworks.Relay.Structure.Unitable.Containers.Abstract;
    using Frameworks.Relay.Structure.Unitable.Containers.Basic;
    using Frameworks.Relay.Structure.Unitable.Units;
    using Frameworks.Relay.Structure.Unitable.Units.Results;
    using Frameworks.Relay.Structure.Unitable.Units.Specialized;

    using Frameworks.Relay.Xml;

    using DalriRex.GraphView;

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;

    using static Frameworks.Relay.Structure.Nodable.Paths.NodePath;

    [Export(typeof(Node))]
    [Category("Z")]
    [Description(Id)]
    public class ZGraphFromPointsTest : ZBaseTest
    {
        #region Характеристика комплекта, построенная по точкам;
        /// <summary>
        /// Serves both as the default id for the parameterless constructor and as the Description
        /// attribute value.
        /// </summary>
        public const string Id = "ZGraphFromPointsTest";

        public ZGraphFromPointsTest() : this(Id) {}

        /// <summary>Initializes a new instance of the <see cref="ZGraphFromPointsTest" /> class.</summary>
        public ZGraphFromPointsTest(string id, LocalString description = null, LocalString descriptionExtended = null)
            : base(id, description ?? LibraryLocalization.Z.CharacteristicFromPoints, descriptionExtended ?? LibraryLocalization.Z.CharacteristicFromPointsExt) { this.IsActiveDisabled.DerivedFormula = null; }

        #region Fields

        /// <summary>
        /// Created in FillInterpretation and given its data in FillTestResults, which dereferences
        /// it without a null check.
        /// </summary>
        private ResultMultiGraphUnit _GraphUnit;
        /// <summary>
        /// Read in FillTestResults to get the zone's point paths and its LinePointType flag.
        /// </summary>
        private ZoneFormUnit _ZoneFormUnit;

        #endregion Fields

        #region Parameters

        protected override void FillAnalog() {
            base.FillAnalog();

            // One ZoneFormUnit is stored twice: as IUnit in _ZF for SetPlainMode, and typed in
            // _ZoneFormUnit for reading ValueOut. It starts with an empty Zone and is derived from
            // Settings.ZoneForm.
            this._ZF = this._ZoneFormUnit = this.Parameters.AddUnit(new ZoneFormUnit("ZoneForm", new LocalString("ZoneForm") {{"ru-RU", "Форма зоны"}}, null, true, new Zone()), derivedFormula: "{[@]Settings.ZoneForm}");

            // Short-circuit test current, scaled through RatingI and TransformerI and derived from
            // Parameters.ISC.
            this._Ikz = this.Parameters.AddNumericUnit(LibraryFactory.I.SC(), this.RatingI, this.TransformerI, null, "{[@]Parameters.ISC}");
            this.Parameters.AddNumericUnit(LibraryFactory.Z.Accuracy());
            this.Parameters.AddNumericUnit(LibraryFactory.Phi.Accuracy());
        }

        protected override void FillTime() {
            this._Txx = this.Parameters.AddNumericUnit(LibraryFactory.T.NL(), this.RatingT, derivedFormula: "{[@]Parameters.TNL}");
            // The short-circuit time follows the relay's operate time with margin: Toperate 0.5
            // gives 1.2*0.5+0.1 = 0.7. It isn't kept in a field, so SetPlainMode leaves it alone.
            this.Parameters.AddNumericUnit(LibraryFactory.T.SC(), this.RatingT, derivedFormula: "1.2*{[@]Settings.Toperate}+0.1");
            this._Tpause = this.Parameters.AddNumericUnit(LibraryFactory.T.Pause(), this.RatingT, derivedFormula: "{[@]Parameters.TPause}");
        }

        #endregion Parameters

        #region Interpretation

        /// <summary>
        /// These references exist only so SetPlainMode can reach the units created in FillAnalog
        /// and FillTime.
        /// </summary>
        private IUnit _ZF;
        private IUnit _Txx;
        private IUnit _Tpause;
        private IUnit _Ikz;



        protected override void FillInterpretation() {
            // Main axes are R and X in ohms. The alternate axes set below show the same plane as Z
            // in ohms and Ψ in degrees.
            this._GraphUnit = this.Results.AddUnit(new ResultMultiGraphUnit(("GraphZfromFi"), LibraryLocalization.Z.CharacteristicFromPoints,
                                                                            descriptionX : "R", measureX : Measure.Ohms,
                                                                            descriptionY : "X", measureY : Measure.Ohms));
            this._GraphUnit.XAlternateMeasureData.Description.Data = "Z";
            this._GraphUnit.YAlternateMeasureData.Description.Data = "Ψ";
            this._GraphUnit.XAlternateMeasureData.Type.Data = Measure.Ohms;
            this._GraphUnit.YAlternateMeasureData.Type.Data = Measure.Degrees;

            // TransformerZ goes on the X, alternate X and Y axes. The alternate Y axis is in
            // degrees and gets no transformer.
            this._GraphUnit.XAlternateMeasureData.AnalogTransformer.SetFormula(this.TransformerZ);
            this._GraphUnit.XMeasureData.AnalogTransformer.SetFormula(this.TransformerZ);
            this._GraphUnit.YMeasureData.AnalogTransformer.SetFormula(this.TransformerZ);
        }

        protected override void FillTestResults(XMLTestResults results) {
            // Only the first Zone entry's path collection is drawn. With no entries, points stays
            // null and GraphManagerZ receives null.
            Charts resultPoints = this._ZoneFormUnit.ValueOut.Data.Count > 0 ? this._ZoneFormUnit.ValueOut.Data[0].myPathesCollection : null;
            PointsContainer[] points = null;
            if (resultPoints != null) {
                points = new PointsContainer[resultPoints.Count];
                // Starts at -1 because it is pre-incremented, so the first chart lands at index 0
                // and each container keeps its chart's order.
                int i = -1;
                List<Point> Tempp;
                foreach (Chart ch in resultPoints) {
                    ++i;
                    Tempp = new List<Point>();
                    // Each PointEx of a chart goes into a List<Point>, one list per chart.
                    foreach (PointEx p in ch)
                        Tempp.Add(p);
                    points[i] = new PointsContainer(Tempp);
                }
            }
            {
                // The default key reads the point-list results. It switches to the line results
                // when the first zone entry is line-typed, matching the block names written in
                // FillTestDataConverter.
                string key = "GraphZfromFi4_Points";
                if (_ZoneFormUnit != null && _ZoneFormUnit.ValueOut != null && _ZoneFormUnit.ValueOut.Data != null && _ZoneFormUnit.ValueOut.Data.Count > 0 && _ZoneFormUnit.ValueOut.Data[0].LinePointType)
                    key = "TestZonLine_Points";
                // XMLTestResults.ToDictionary picks the result entries under the chosen key. They
                // are paired with the zone paths gathered above.
                this._GraphUnit.Data = new ResultMultiGraph(LibraryLocalization.Z.CharacteristicFromPoints, XMLTestResults.ToDictionary(results, key), new GraphManagerZ(points));
            }

        }

        #endregion Interpretation

        #region Plain Data

        protected override void FillTestDataConverter(XMLTestConverter data, Dictionary<string, object> parameters, Dictionary<string, object> results) {
            base.FillTestDataConverter(data, parameters, results);
            // If ZoneForm isn't a Zone or is empty, neither test block is written. Only the base
            // data and the three times are added.
            var zone = parameters["ZoneForm"] as Zone;
            if (zone != null && zone.Count > 0) {
                // Line-typed zones send start and end vectors, and point-typed zones send a point
                // list with accuracies.
                if (zone[0].LinePointType) {
                    data.Parameters.Add("TestZonLine@CheckTest", "ON");
                    data.Parameters.Add("TestZonLine@ITest", parameters["ISC"]);
                    string ZBeg = "";
                    string AngleBeg = "";
                    string ZEnd = "";
                    string AngleEnd = "";
                    // Each test point appends to four parallel lists, each value followed by ';',
                    // so the nth entries of all four describe the same segment. Two points give
                    // ZBeg "m1;m2;".
                    foreach (var elem in zone[0].TestPoints) {
                        ZBeg += elem.Mag + ";";
                        AngleBeg += elem.Phase + ";";
                        ZEnd += elem.VektorEnd.Mag + ";";
                        AngleEnd += elem.VektorEnd.Phase + ";";
                    }
                    data.Parameters.Add("TestZonLine@ZBeg", ZBeg);
                    data.Parameters.Add("TestZonLine@AngleBeg", AngleBeg);
                    data.Parameters.Add("TestZonLine@ZEnd", ZEnd);
                    data.Parameters.Add("TestZonLine@AngleEnd", AngleEnd);
                } else {
                    data.Parameters.Add("GraphZfromFi4@CheckTest", "ON");
                    data.Parameters.Add("GraphZfromFi4@ITest", parameters["ISC"]);
                    data.Parameters.Add("GraphZfromFi4@Accuracy", parameters["ZAccuracy"]);
                    data.Parameters.Add("GraphZfromFi4@FiAccuracy", parameters["PhiAccuracy"]);
                    data.Parameters.Add("GraphZfromFi4@AddFirstCycleForResetRele", "OFF");
                    string points = "";
                    // Each point adds X;Y;code; so two points give six fields. An empty TestPoints
                    // list sends an empty string.
                    if (zone[0].TestPoints.Count > 0) {
                        foreach (var elem in zone[0].TestPoints) {
                            string TType = elem.TestingType;
                            // The TestingType text is mapped to a digit: -Z becomes 0, +Z 1, +Ψ 2
                            // and -Ψ 3. The replacements run in sequence on the same string.
                            TType = TType.Replace("-Z", "0");
                            TType = TType.Replace("+Z", "1");
                            TType = TType.Replace("+Ψ", "2");
                            TType = TType.Replace("-Ψ", "3");
                            points += elem.X + ";" + elem.Y + ";" + TType + ";";
                        }
                    }
                    data.Parameters.Add("GraphZfromFi4@Points", points);
                }
            }
            // The times are written whether or not a zone block was added.
            data.Parameters.Add("Time@NoLoad", parameters["TNL"]);
            data.Parameters.Add("Time@SC", parameters["TSC"]);
            data.Parameters.Add("Time@Pause", parameters["TPause"]);
        }
        #endregion

        public override void SetPlainMode()
        {
            base.SetPlainMode();
            // Applies SetIsEditable with null to the zone form, current and the no-load and pause
            // times. The short-circuit time and the accuracy units are not included.
            UnitableHelper.SetIsEditable(null, this._Tpause, this._Txx, this._ZF, this._Ikz);
        }
    }
    #endregion
}

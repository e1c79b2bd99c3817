using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Numerics;
using System.Windows;
using System.Windows.Media;
using System.Xml.Linq;
using DalriRex.GraphView;
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Models.Tolerances;

namespace Ralvevel.Frameworks.Relay.Models.Graphs
{
    /// <summary>
    /// Results of the zone tests on the impedance plane. The zone holds the contours of the zone
    /// figure as its charts are ordered: 0 the outline, 1 the inner and 2 the outer tolerance
    /// contour, 3 the search lines (not drawn).
    /// A measured point (R, X) is valid when it lies inside the outer contour and outside the inner
    /// one; without the tolerance contours, inside the outline itself.
    /// In side-line mode the groups hold, per zone side, the indices of its test points and the side
    /// angle: the measured points of a side give its measured angle Ψизм, compared with the set
    /// angle Ψ within the tolerance.
    /// </summary>
    [TypeConverter(typeof(GraphManagerZTypeConverter))]
    public class GraphManagerZ : IGraphManager
    {
        private const int Outline = 0, Inner = 1, Outer = 2;

        private readonly PointsContainer[] _Zone;
        private readonly Tolerance _Tolerance;
        private readonly bool _SideLine;
        private readonly List<List<Tuple<int, double>>> _Sides;

        /// <summary>
        /// The side groups are taken out of the queue, so the next conversion of the test starts
        /// with an empty one.
        /// </summary>
        public GraphManagerZ(PointsContainer[] zone, Tolerance tolerance = null, bool sideLine = false, Queue<List<Tuple<int, double>>> phiList = null)
        {
            _Zone = zone ?? new PointsContainer[0];
            _Tolerance = tolerance;
            _SideLine = sideLine;
            _Sides = new List<List<Tuple<int, double>>>();
            while (phiList != null && phiList.Count > 0)
                _Sides.Add(phiList.Dequeue());
        }

        public PointsContainer[] Zone { get { return _Zone; } }
        public Tolerance Tolerance { get { return _Tolerance; } }
        public bool SideLine { get { return _SideLine; } }
        public List<List<Tuple<int, double>>> Sides { get { return _Sides; } }

        public void Parse(ref PointsContainer[] results, out PointsContainer[] deviations, out IList<GraphTableRecordGroup> baseTable, out IList<GraphTableRecordGroup> alternateTable)
        {
            var baseGroups = new List<GraphTableRecordGroup>();
            var alternateGroups = new List<GraphTableRecordGroup>();

            if (_SideLine)
            {
                var angles = new PointsContainer[results.Length];
                for (int r = 0; r < results.Length; r++)
                {
                    var result = results[r];
                    var points = new List<Point>();
                    var records = new List<GraphTableRecord>();
                    foreach (var side in _Sides)
                    {
                        var sidePoints = side.Where(x => x.Item1 >= 0 && x.Item1 < result.Count).Select(x => result[x.Item1]).ToList();
                        if (sidePoints.Count < 2 || side.Count == 0)
                            continue;
                        double setting = side[0].Item2;
                        double measured = GetSideAngle(sidePoints.First(), sidePoints.Last(), setting);
                        points.Add(new Point(setting, measured));
                        records.Add(new GraphTableRecord(setting, setting, measured, _Tolerance));
                    }
                    angles[r] = new PointsContainer(points) { Brush = result.Brush };
                    baseGroups.Add(new GraphTableRecordGroup(records));
                }
                results = angles;
                deviations = new PointsContainer[0];
                baseTable = baseGroups.AsReadOnly();
                alternateTable = null;
                return;
            }

            foreach (var result in results)
            {
                var records = new List<GraphTableRecord>();
                var alternate = new List<GraphTableRecord>();
                foreach (var point in result)
                {
                    bool isValid = IsValid(point);
                    Complex c = new Complex(point.X, point.Y);
                    records.Add(new GraphTableRecord(point.X, point.Y, isValid));
                    alternate.Add(new GraphTableRecord(c.Magnitude, c.Phase * 180 / Math.PI, isValid));
                }
                baseGroups.Add(new GraphTableRecordGroup(records));
                alternateGroups.Add(new GraphTableRecordGroup(alternate));
            }

            deviations = _Zone.Take(Outer + 1).Where(x => x != null).ToArray();
            baseTable = baseGroups.AsReadOnly();
            alternateTable = alternateGroups.AsReadOnly();
        }

        public void UpdateGraph(Charts chartsData, PointsContainer[] results, PointsContainer[] deviations, double scaleX, double scaleY)
        {
            chartsData.Clear();

            if (_SideLine)
            {
                // The line Ψизм = Ψ over the set angles.
                var settings = results.Where(x => x != null).SelectMany(x => x).Select(x => x.X).ToArray();
                if (settings.Length > 0)
                    chartsData.Add(CreateChart(new[] { new Point(settings.Min(), settings.Min()), new Point(settings.Max(), settings.Max()) }, SettingsModel.Type.Lines, null, scaleX, scaleY));
            }

            for (int i = 0; deviations != null && i < deviations.Length; i++)
                chartsData.Add(CreateChart(deviations[i], SettingsModel.Type.Lines, i == Outline ? Brushes.Gray : Brushes.Black, scaleX, scaleY));

            foreach (var result in results)
                chartsData.Add(CreateChart(result, SettingsModel.Type.SingleDot, result.Brush as SolidColorBrush, scaleX, scaleY));
        }

        /// <summary>
        /// Angle in degrees of the line through the first and the last measured point of a side,
        /// taken in the direction nearest to the set angle.
        /// </summary>
        private static double GetSideAngle(Point first, Point last, double setting)
        {
            double angle = Math.Atan2(last.Y - first.Y, last.X - first.X) * 180 / Math.PI;
            while (angle - setting > 90) angle -= 180;
            while (setting - angle > 90) angle += 180;
            return angle;
        }

        private bool IsValid(Point point)
        {
            bool hasBand = _Zone.Length > Outer && _Zone[Outer] != null && _Zone[Outer].Count > 2;
            if (!hasBand)
                return _Zone.Length > Outline && _Zone[Outline] != null && Contains(_Zone[Outline], point);
            bool insideInner = _Zone[Inner] != null && _Zone[Inner].Count > 2 && Contains(_Zone[Inner], point);
            return Contains(_Zone[Outer], point) && !insideInner;
        }

        /// <summary>
        /// Even-odd test of the point against the closed contour.
        /// </summary>
        private static bool Contains(IList<Point> contour, Point point)
        {
            bool inside = false;
            for (int i = 0, j = contour.Count - 1; i < contour.Count; j = i++)
            {
                if ((contour[i].Y > point.Y) != (contour[j].Y > point.Y) &&
                    point.X < (contour[j].X - contour[i].X) * (point.Y - contour[i].Y) / (contour[j].Y - contour[i].Y) + contour[i].X)
                    inside = !inside;
            }
            return inside;
        }

        private static Chart CreateChart(IEnumerable<Point> points, SettingsModel.Type type, SolidColorBrush color, double scaleX, double scaleY)
        {
            var chart = new Chart { ChartType = type };
            if (color != null)
                chart.Color = color;
            ChartsHelper.FillChart(chart, points, scaleX, scaleY);
            return chart;
        }
    }

    /// <summary>
    /// Saves the zone contours, the tolerance, the mode and the side groups of GraphManagerZ.
    /// </summary>
    public class GraphManagerZTypeConverter : XElementGenericTypeConverter<GraphManagerZ>
    {
        public override GraphManagerZ ConvertGenericFromXml(XElement xmlValue)
        {
            if (xmlValue.Name.LocalName != "GraphManagerZ")
                return null;

            var zone = new List<PointsContainer>();
            foreach (var contour in xmlValue.Elements("Contour"))
            {
                var points = PointsContainerTypeConverter.FromString(contour.Value);
                if (points == null)
                    return null;
                zone.Add(points);
            }

            Tolerance tolerance = null;
            var xmlTolerance = xmlValue.Element("Tolerance");
            if (xmlTolerance != null && (tolerance = ToleranceTypeConverter.FromString(xmlTolerance.Value)) == null)
                return null;

            var sides = new Queue<List<Tuple<int, double>>>();
            foreach (var side in xmlValue.Elements("Side"))
                sides.Enqueue(side.Elements("Point").Select(x => new Tuple<int, double>((int)x.Attribute("Index"), (double)x.Attribute("Angle"))).ToList());

            return new GraphManagerZ(zone.ToArray(), tolerance, (bool?)xmlValue.Attribute("SideLine") ?? false, sides);
        }

        public override XElement ConvertGenericToXml(GraphManagerZ value)
        {
            return new XElement("GraphManagerZ",
                new XAttribute("SideLine", value.SideLine),
                value.Zone.Select(x => new XElement("Contour", x == null ? "" : PointsContainerTypeConverter.ToString(x))),
                value.Tolerance == null ? null : new XElement("Tolerance", ToleranceTypeConverter.ToString(value.Tolerance)),
                value.Sides.Select(side => new XElement("Side", side.Select(x => new XElement("Point", new XAttribute("Index", x.Item1), new XAttribute("Angle", x.Item2))))));
        }
    }
}

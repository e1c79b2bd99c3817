/*
 * Parse must run before UpdateGraph, because it returns the deviation curves that UpdateGraph
 * later draws. Each method works out the X range of the measured points on its own. The only state
 * is the formula and the tolerance, both set once in the constructor. A null formula turns off
 * both the checking and the characteristic line.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using DalriRex.GraphView;
using Ralvevel.Frameworks.Relay.Models.Characteristics;
using Ralvevel.Frameworks.Relay.Models.Ranges;
using Ralvevel.Frameworks.Relay.Models.Tolerances;

namespace Ralvevel.Frameworks.Relay.Models.Graphs
{
    /// <summary>
    /// Judges measured points against a characteristic: each point's setting is the value of the
    /// characteristic at its X, checked with the tolerance; one table group per result. Without a
    /// characteristic the points are only shown (every record valid). The graph shows the
    /// characteristic and its tolerance band over the measured X range, and the points.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(GraphManagerCharacteristicTypeConverter))]
    public class GraphManagerCharacteristic : IGraphManager
    {
        /// <summary>
        /// When this is null, Parse marks every record valid and UpdateGraph draws no
        /// characteristic line.
        /// </summary>
        private readonly IList<CharacteristicItemData> _Formula;
        private readonly Tolerance _Tolerance;

        public GraphManagerCharacteristic(IList<CharacteristicItemData> formula, Tolerance tolerance)
        {
            _Formula = formula;
            _Tolerance = tolerance;
        }

        public IList<CharacteristicItemData> Formula { get { return _Formula; } }
        public Tolerance Tolerance { get { return _Tolerance; } }

        /// <summary>
        /// results is passed by ref but Parse never replaces it, and alternateTable is always null.
        /// </summary>
        public void Parse(ref PointsContainer[] results, out PointsContainer[] deviations, out IList<GraphTableRecordGroup> baseTable, out IList<GraphTableRecordGroup> alternateTable)
        {
            var groups = new List<GraphTableRecordGroup>();
            foreach (var result in results)
            {
                var records = new List<GraphTableRecord>();
                foreach (var point in result)
                {
                    CharacteristicItemData target;
                    // target receives the piece that GetY used and is not read afterwards. For
                    // example, a point (2, 5.1) on a characteristic that gives 5 at X = 2 becomes
                    // the record (2, expected 5, measured 5.1, tolerance).
                    records.Add(_Formula == null
                        ? new GraphTableRecord(point.X, point.Y, true)
                        : new GraphTableRecord(point.X, CharacteristicHelper.GetY(_Formula, point.X, out target), point.Y, _Tolerance));
                }
                groups.Add(new GraphTableRecordGroup(records));
            }

            baseTable = groups.AsReadOnly();
            alternateTable = null;

            // The curves cover only the measured X range: points at X 1, 3 and 7 give
            // Range.Normal(1, 7). With no points there are no curves.
            var range = GetRange(results);
            deviations = range == null ? new PointsContainer[0] : CharacteristicHelper.GetDeviations(range, _Formula, _Tolerance);
        }

        public void UpdateGraph(Charts chartsData, PointsContainer[] results, PointsContainer[] deviations, double scaleX, double scaleY)
        {
            // Clearing first means every call redraws everything from scratch.
            chartsData.Clear();

            var range = GetRange(results);
            if (range != null && _Formula != null)
                chartsData.Add(CreateChart(CharacteristicHelper.GetFormula(range, _Formula), SettingsModel.Type.PolyLine, null, scaleX, scaleY));

            // Null deviations draw nothing.
            foreach (var deviation in deviations ?? new PointsContainer[0])
                chartsData.Add(CreateChart(deviation, SettingsModel.Type.PolyLine, Brushes.Gray, scaleX, scaleY));

            foreach (var result in results)
                chartsData.Add(CreateChart(result, SettingsModel.Type.SingleDot, result.Brush as SolidColorBrush, scaleX, scaleY));
        }

        private static Chart CreateChart(PointsContainer points, SettingsModel.Type type, SolidColorBrush color, double scaleX, double scaleY)
        {
            var chart = new Chart { ChartType = type };
            if (color != null)
                chart.Color = color;
            ChartsHelper.FillChart(chart, points, scaleX, scaleY);
            return chart;
        }

        /// <summary>
        /// The X range of the measured points; null without points.
        /// </summary>
        private static Range GetRange(PointsContainer[] results)
        {
            // Null containers are skipped, but the array itself must not be null.
            var xs = results.Where(x => x != null).SelectMany(x => x).Select(x => x.X).ToArray();
            return xs.Length == 0 ? null : Range.Normal(xs.Min(), xs.Max());
        }
    }
}

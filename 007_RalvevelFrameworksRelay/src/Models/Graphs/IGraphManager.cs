/*
 * A contract that parses result point sets into deviations and two record-group tables, then draws
 * them on charts with X and Y scales. Parse may replace the results array through its ref
 * parameter.
 */
using System.Collections.Generic;
using DalriRex.GraphView;

namespace Ralvevel.Frameworks.Relay.Models.Graphs
{
    public interface IGraphManager
    {
        void Parse(ref PointsContainer[] results, out PointsContainer[] deviations, out IList<GraphTableRecordGroup> baseTable, out IList<GraphTableRecordGroup> alternateTable);
        void UpdateGraph(Charts chartsData, PointsContainer[] results, PointsContainer[] deviations, double scaleX, double scaleY);
    }
}

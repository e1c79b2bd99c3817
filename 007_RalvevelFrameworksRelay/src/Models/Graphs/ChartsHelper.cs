using System;
using System.Collections.Generic;
using System.Windows;
using DalriRex.GraphView;

namespace Ralvevel.Frameworks.Relay.Models.Graphs
{
    public static class ChartsHelper
    {
        /// <summary>
        /// Runs the change of the charts on the thread of the application (the charts are bound to
        /// the view); without an application it runs at once.
        /// </summary>
        public static void Update(Charts charts, Action action)
        {
            var application = Application.Current;
            var dispatcher = application == null ? null : application.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
                action();
            else
                dispatcher.Invoke(action);
        }

        /// <summary>
        /// Fills the chart with the points scaled by the factors of the axes.
        /// </summary>
        public static void FillChart(Chart chart, IEnumerable<Point> points, double factorX, double factorY)
        {
            chart.Clear();
            if (points == null)
                return;

            foreach (var point in points)
                chart.Add(new PointEx(point.X * factorX, point.Y * factorY));
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using Ralvevel.Frameworks.Relay.Models.Xrio;
using Ret_LibraryZ.ObjectsMethodeExpanders;
using Xunit;

namespace Ret_LibraryZ.Tests
{
    /// <summary>
    /// The zone geometry under Mono. XrioData.Zone itself cannot be built here: its figure holds
    /// DalriRex charts with WPF brushes (PresentationCore), so the import and Z.Find are followed
    /// through the static geometry they rest on.
    /// </summary>
    public class ZoneTests
    {
        private static double[] Box(List<Point> ring)
        {
            return new[] { ring.Min(p => p.X), ring.Min(p => p.Y), ring.Max(p => p.X), ring.Max(p => p.Y) }
                .Select(x => System.Math.Round(x, 3)).ToArray();
        }

        [Fact]
        public void TolerancePolygonOfAZoneIsItsOutlineOffsetOutAndIn()
        {
            // A zone R 0..10, X 0..20 (corners as FillFIgureTolerance hands them on, without the
            // closing repeat) and ±1 Ohm: sharp corners, whichever way round the outline runs.
            var zone = new List<Point> { new Point(0, 0), new Point(10, 0), new Point(10, 20), new Point(0, 20) };
            foreach (var outline in new[] { zone, Enumerable.Reverse(zone).ToList() })
            {
                Assert.Equal(new[] { -1.0, -1, 11, 21 }, Box(ToleranceMethodes.GetTolerance(outline, 1).Single()));
                Assert.Equal(new[] { 1.0, 1, 9, 19 }, Box(ToleranceMethodes.GetTolerance(outline, -1).Single()));
                Assert.Equal(4, ToleranceMethodes.GetTolerance(outline, 1).Single().Count);
            }
            // A band wider than the zone leaves no inner contour.
            Assert.Empty(ToleranceMethodes.GetTolerance(zone, -6));
        }

        [Fact]
        public void XrioNumbersWithAPointReadTheSameOnACommaCultureMachine()
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                Assert.Equal(1.5, XrioReadFunctions.GetDoubleFromX_Element(new XElement("ZTOLABS", new XElement("Value", "1.5"))));
                Assert.Equal(1.5, XrioReadFunctions.GetDoubleFromX_Element(new XElement("ZTOLABS", new XElement("Value", "1,5"))));
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void FindCountsOnlyCrossingsWithinTheRayAndTheZoneSide()
        {
            int state;
            // Ray from the origin at 45° against the side R = 5 from X 0 to 10: hit at (5, 5).
            var p = XrioFiguresManipulator.GetIntersectionPointOfTwoLines(new Point(0, 0), new Point(1e6, 1e6), new Point(5, 0), new Point(5, 10), out state);
            Assert.Equal(2, state);
            Assert.Equal(5, p.X, 6);
            Assert.Equal(5, p.Y, 6);
            // The side's line is crossed beyond its ends: not a hit.
            XrioFiguresManipulator.GetIntersectionPointOfTwoLines(new Point(0, 0), new Point(1e6, 1e6), new Point(5, 0), new Point(5, 4), out state);
            Assert.Equal(1, state);
            // Parallel and coincident sides.
            XrioFiguresManipulator.GetIntersectionPointOfTwoLines(new Point(0, 0), new Point(1e6, 1e6), new Point(1, 0), new Point(2, 1), out state);
            Assert.Equal(-1, state);
            XrioFiguresManipulator.GetIntersectionPointOfTwoLines(new Point(0, 0), new Point(1e6, 1e6), new Point(1, 1), new Point(2, 2), out state);
            Assert.Equal(0, state);
        }

        [Fact]
        public void CircleCrossingsComeBackInZonePlaneCoordinates()
        {
            // Mho circle of reach 10 at 90°: radius 5, centre (0, 5); the vertical line through the
            // centre (x = 0 relative to it) meets it at the origin and at the reach.
            var points = XrioFiguresManipulator.Intersections.RoundWithLine(5, 0, 5, 1, 0, 0).Select(x => x.Item1).OrderBy(x => x.Y).ToList();
            Assert.Equal(2, points.Count);
            Assert.Equal(0, points[0].Y, 6);
            Assert.Equal(10, points[1].Y, 6);
            // A line that misses the circle gives nothing.
            Assert.Empty(XrioFiguresManipulator.Intersections.RoundWithLine(5, 0, 5, 1, 0, -6));
        }

        [Fact]
        public void ArcTrimAnglesAreThePhasesOfTheCrossingsAboutTheArcCentre()
        {
            // The same circle and line: the crossings lie straight below and above the centre.
            var phases = XrioFiguresManipulator.Intersections.RoundWithLine(5, 0, 5, 1, 0, 0).Select(x => x.Item2).OrderBy(x => x).ToList();
            Assert.Equal(-System.Math.PI / 2, phases[0], 6);
            Assert.Equal(System.Math.PI / 2, phases[1], 6);
            // Two circles of radius 5 centred at (0, 0) and (6, 0) cross at (3, -4) and (3, 4).
            var angles = XrioFiguresManipulator.Intersections.ArcWithArc(5, 0, 0, 5, 6, 0).OrderBy(x => x).ToList();
            Assert.Equal(2, angles.Count);
            Assert.Equal(-System.Math.Atan2(4, 3), angles[0], 6);
            Assert.Equal(System.Math.Atan2(4, 3), angles[1], 6);
        }
    }
}

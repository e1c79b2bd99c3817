/*
 * Checks how Setka lays out its grid on a 400 by 300 panel, calling its non-public methods by
 * reflection. The tests cover tick placement against the label margins and the coordinate-to-pixel
 * mapping of GraphikaOsc.ConvertToPanelPoints. They also cover zooming in on X and the stacking of
 * signal rectangles. xunit makes a new instance for each test, so every test starts from a fresh
 * Setka.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using Xunit;
using static DiagramsOscilograms.Potok;

namespace DiagramsOscilograms.Tests
{
    /// <summary>The grid's layout of ticks, margins and signal rectangles on a 400 x 300 panel.</summary>
    public class SetkaTests
    {
        readonly Setka setka = new Setka();

        public SetkaTests()
        {
            setka.panel.Size = new Size(400, 300);
        }

        void Call(string method, params object[] args)
        {
            // Only non-public instance methods are searched; if the name is not found, GetMethod
            // returns null and Invoke throws NullReferenceException.
            typeof(Setka).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(setka, args);
        }

        [Fact]
        public void RefreshStartsTheTicksAtTheMarginsOfItsOwnLabels()
        {
            setka.StartXCoord = 0; setka.EndXCoord = 2;
            // Y ranges of ±3 and ±3000 are both tried. In each case the first X tick must sit at
            // the left margin OYoffsetPixel, and the Y start must lie OXoffsetPixel above the
            // bottom of the client area.
            foreach (double amp in new[] { 3, 3000 })
            {
                setka.StartYCoord = -amp; setka.EndYCoord = amp;
                Call("RefreshRecalc");
                Assert.True(setka.OYoffsetPixel > 0);
                Assert.Equal(setka.OYoffsetPixel, setka.Xelements[0].Pixel);
                Assert.Equal(setka.panel.ClientRectangle.Height - setka.OXoffsetPixel, setka.StartYpixel);
            }
        }

        [Fact]
        public void PanelPointsOneGridStepApartAreOnePixelStepApart()
        {
            setka.StartXCoord = 0.01; setka.EndXCoord = 0.05;
            setka.StartYCoord = -3; setka.EndYCoord = 3;
            Call("RefreshRecalc");
            // One grid step in coordinates, CoordShagX across and CoordShagY up, must map to
            // PixelShagX and PixelShagY. The Y gap is taken as absolute because panel Y grows
            // downward.
            var p0 = GraphikaOsc.ConvertToPanelPoints(new PointF((float)setka.StartXCoord, 0), setka.panel, setka);
            var p1 = GraphikaOsc.ConvertToPanelPoints(new PointF((float)(setka.StartXCoord + setka.CoordShagX), (float)setka.CoordShagY), setka.panel, setka);
            Assert.Equal(setka.StartXpixel, p0.X, 3);
            Assert.Equal(setka.StartXpixel + setka.PixelShagX, p1.X, 3);
            Assert.Equal(setka.PixelShagY, Math.Abs(p0.Y - p1.Y), 3);
        }

        [Fact]
        public void ZoomInOnXNarrowsTheViewInsideTheOldOne()
        {
            setka.StartXCoord = 0; setka.EndXCoord = 2;
            var potoks = new List<StructurePotok>();
            // An empty stream list is passed by ref; the test then checks only the new X span.
            setka.ZoomXPlus(ref potoks);
            Assert.True(setka.StartXCoord > 0);
            Assert.True(setka.EndXCoord > setka.StartXCoord && setka.EndXCoord < 2);
        }

        [Fact]
        public void RectanglesOfGroupsWithAnRmsCurveStayOnThePanel()
        {
            var potok = new StructurePotok();
            potok.Signals.Add(new StructurePotok.Signal());
            potok.Signals.Add(new StructurePotok.Signal(StructurePotok.Signal.type.DeistvValue));
            potok.Signals.Add(new StructurePotok.Signal());
            // GuidsList holds three groups of one key each, in the same order as the three
            // signals; the middle signal is of type DeistvValue.
            setka.GuidsList = new List<List<string>> { new List<string> { "p0|s0" }, new List<string> { "p0|s1" }, new List<string> { "p0|s2" } };
            Call("FindRectOffsets", new List<StructurePotok> { potok });
            // Rectangles must not overlap: the first signal ends above the third. The last one
            // must also end above the bottom margin OXoffsetPixel.
            Assert.True(potok.Signals[0].Rect.Bottom <= potok.Signals[2].Rect.Top);
            Assert.True(potok.Signals[2].Rect.Bottom <= setka.panel.Height - setka.OXoffsetPixel);
        }
    }
}

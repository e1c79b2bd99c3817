/*
 * Tests VektDiagramm.LoadSignals by rendering the control's first child panel to a bitmap with
 * DrawToBitmap, which needs no visible window. Pixels are checked at fixed offsets from the panel
 * centre, where the arrows must lie. The MaxU/MaxI labels are searched through the whole control
 * tree. The second test passes only zero-amplitude currents alongside a voltage and checks that
 * the voltage arrow is still drawn.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using VektorDiagramm;
using Xunit;

public class VektDiagrammTests
{
    /// <summary>
    /// Pre-order walk: each child comes before its own descendants, recursing to any depth.
    /// </summary>
    static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

    static VektDiagramm.Signal S(string n, float a, float ph, int type, Color c) =>
        new VektDiagramm.Signal { name = n, Ampld = a, Phase = ph, type = type, color = c, strelka_width = 3 };

    [Fact]
    public void LoadSignals_DrawsArrowsScaledToMaxima()
    {
        var vd = new VektDiagramm { Size = new Size(300, 300) };
        vd.LoadSignals(new[]
        {
            S("Ua", 100, 0, 0, Color.Red), S("Ub", 100, 240, 0, Color.Red), S("Uc", 100, 120, 0, Color.Red),
            S("Ia", 5, 90, 1, Color.Lime),
        });
        var panel = vd.Controls[0];
        var bmp = new Bitmap(panel.Width, panel.Height);
        panel.DrawToBitmap(bmp, new Rectangle(0, 0, panel.Width, panel.Height));

        var labels = All(vd).OfType<Label>().Select(l => l.Text).ToList();
        Assert.Contains("MaxU=100", labels);
        Assert.Contains("MaxI=5", labels);
        // Центр панели (149,149), size = 149*0.9: Ua под 0° вправо, Ia под 90° вверх (0.7 радиуса)
        Point c = new Point(panel.Width / 2, panel.Height / 2);
        // 60 px right of centre lies well inside the Ua arrow's length of about 134 px.
        Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(c.X + 60, c.Y).ToArgb());
        // 50 px up is short of the Ia arrow's tip, so the pixel falls on its shaft.
        Assert.Equal(Color.Lime.ToArgb(), bmp.GetPixel(c.X, c.Y - 50).ToArgb());
    }

    [Fact]
    public void LoadSignals_WithoutCurrents_StillDrawsVoltages()
    {
        // Потерянный поток по токам: токи нулевые, напряжения есть
        var vd = new VektDiagramm { Size = new Size(300, 300) };
        // The zero current is listed first, so the voltage still has to be drawn after it.
        vd.LoadSignals(new[] { S("Ia", 0, 0, 1, Color.Lime), S("Ua", 100, 0, 0, Color.Red) });
        var panel = vd.Controls[0];
        var bmp = new Bitmap(panel.Width, panel.Height);
        panel.DrawToBitmap(bmp, new Rectangle(0, 0, panel.Width, panel.Height));

        Point c = new Point(panel.Width / 2, panel.Height / 2);
        Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(c.X + 60, c.Y).ToArgb());
    }
}

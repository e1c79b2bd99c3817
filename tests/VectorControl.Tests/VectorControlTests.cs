/*
 * Tests for the vector diagram control. Each test loads the same eight-vector set through
 * LoadVektors and reads back what the control shows: table rows, names, values and colours, the
 * scaling of each arrow, and painting at a very narrow width. The tests find the table and check
 * boxes by walking the control tree with All.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;
using System.Windows.Forms;
using VectorControl;
using Xunit;
using static VectorControl.VektorsData;

public class VectorControlTests
{
    /// <summary>
    /// Depth-first walk that yields each child before that child's own children, so every nested
    /// control is reached.
    /// </summary>
    static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

    /// <summary>
    /// Builds a vector from a magnitude and an angle in degrees; the angle is converted to radians
    /// for Complex.FromPolarCoordinates.
    /// </summary>
    static Vektor V(string name, double mag, double deg, Vektor.type t) =>
        new Vektor { name = name, complex = Complex.FromPolarCoordinates(mag, deg * System.Math.PI / 180), VektorType = t };

    // Один поток из 8 сигналов, токи впереди: таблица должна поставить напряжения (U) первыми.
    static List<Vektor> Potok() => new List<Vektor>
    {
        V("Ia", 5, -30, Vektor.type.I), V("Ib", 5, -150, Vektor.type.I), V("Ic", 5, 90, Vektor.type.I), V("In", 1, 0, Vektor.type.I),
        V("Ua", 100, 0, Vektor.type.U), V("Ub", 100, -120, Vektor.type.U), V("Uc", 100, 120, Vektor.type.U), V("Un", 1, 0, Vektor.type.U),
    };

    [Fact]
    public void LoadVektors_FillsPhasePowerAndSymmetricalRows()
    {
        var vc = new VectorControlMain();
        // Every check box in the tree is ticked before loading; the 35 rows asserted below are
        // counted with all of them set.
        foreach (var cb in All(vc).OfType<CheckBox>()) cb.Checked = true;
        vc.LoadVektors(Potok());
        var dgv = All(vc).OfType<DataGridView>().Single();
        string Name(int r) => (string)dgv[0, r].Value;
        double Val(int r, int c) => System.Convert.ToDouble(dgv[c, r].Value);

        Assert.Equal(35, dgv.RowCount);
        Assert.Equal("Фазные", Name(0));
        Assert.Equal("Ub", Name(6));
        Assert.Equal(100, Val(6, 1), 3);
        Assert.Equal(-120, Val(6, 2), 3);
        Assert.Equal("S1_sv1", Name(19));
        // S1 = |Ua|·|Ia| = 100·5 = 500; P1 = 500·cos 30° ≈ 433.0127.
        Assert.Equal(500, Val(19, 1), 3);
        Assert.Equal("P1_sv1", Name(23));
        Assert.Equal(433.0127, Val(23, 1), 3);
        Assert.Equal("Симметрия", Name(31));
        // A balanced 100 V set at 0°, -120° and 120° gives a zero sequence of 0, a positive
        // sequence of 100 and a negative sequence of 0.
        Assert.Equal(0, Val(32, 1), 3);
        Assert.Equal(100, Val(33, 1), 3);
        Assert.Equal(0, Val(34, 1), 3);
    }

    [Fact]
    public void LoadVektors_ScalesArrowsAgainstPeakOfTheirType()
    {
        var list = Potok();
        using (var f = new Form { Size = new Size(500, 400) })
        {
            var vc = new VectorControlMain { Dock = DockStyle.Fill };
            f.Controls.Add(vc);
            // The form is shown and its pending messages processed before the scale values are
            // read.
            f.Show();
            vc.LoadVektors(list);
            Application.DoEvents();
            Assert.Equal(5, vc.VektorDate.MaxI, 6);
            Assert.Equal(100, vc.VektorDate.MaxU, 6);
            Assert.Equal(0.2, vc.VektorDate.VektorsList[3].Mkoef, 6);  // In: 1 из 5
            Assert.Equal(0.01, vc.VektorDate.VektorsList[7].Mkoef, 6); // Un: 1 из 100
        }
    }

    [Fact]
    public void LoadVektors_SameVectorsLoadedAgainKeepTheirPhase()
    {
        var vc = new VectorControlMain();
        foreach (var cb in All(vc).OfType<CheckBox>()) cb.Checked = true;
        var list = Potok();
        vc.LoadVektors(list);
        vc.LoadVektors(list);  // обновление тем же набором
        var dgv = All(vc).OfType<DataGridView>().Single();

        // Loading the same list twice must neither change the displayed Ub angle nor rotate the
        // vector in the caller's list.
        Assert.Equal(-120, System.Convert.ToDouble(dgv[2, 6].Value), 3);  // Ub
        Assert.Equal(-120, list[5].complex.Phase * 180 / System.Math.PI, 3);
    }

    [Fact]
    public void LoadVektors_ApparentPowerAngleIsVoltageMinusCurrent()
    {
        var vc = new VectorControlMain();
        foreach (var cb in All(vc).OfType<CheckBox>()) cb.Checked = true;
        vc.LoadVektors(Potok());
        var dgv = All(vc).OfType<DataGridView>().Single();
        double Val(int r, int c) => System.Convert.ToDouble(dgv[c, r].Value);

        // S1 = Ua·conj(Ia): 100∠0° и 5∠-30° дают 500∠30°, как у строк P1 = 433 и Q1 (|Q1| = 250)
        Assert.Equal(30, Val(19, 2), 3);
        Assert.Equal(30, Val(20, 2), 3);  // S2: Ub∠-120° и Ib∠-150°
    }

    [Fact]
    public void LoadVektors_ReusedRowsKeepGreyOnlyOnHeaders()
    {
        var vc = new VectorControlMain();
        foreach (var cb in All(vc).OfType<CheckBox>()) cb.Checked = true;
        vc.LoadVektors(Potok());
        var dgv = All(vc).OfType<DataGridView>().Single();

        // Пользователь сортирует по имени, затем приходит новый набор той же длины
        dgv.Sort(dgv.Columns[0], System.ComponentModel.ListSortDirection.Ascending);
        vc.LoadVektors(Potok());
        var headers = new[] { "Фазные", "Линейные", "Мощность", "Симметрия" };
        // Each row must be grey exactly when its name is one of the four section headers, even
        // after sorting and reloading into the existing rows.
        for (int r = 0; r < dgv.RowCount; r++)
            Assert.Equal(headers.Contains((string)dgv[0, r].Value), dgv[0, r].Style.BackColor == Color.LightGray);
    }

    [Fact]
    public void Paint_NarrowControlLeavesNoRoomForGrid_DoesNotThrow()
    {
        // Таблица слева шире самого контрола: под сетку не остаётся места
        var vc = new VectorControlMain { Size = new Size(150, 300) };
        vc.LoadVektors(Potok());
        var panel = vc.Controls[0];
        using (var bmp = new Bitmap(panel.Width, panel.Height))
            panel.DrawToBitmap(bmp, new Rectangle(0, 0, panel.Width, panel.Height));
    }
}

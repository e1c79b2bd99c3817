/*
 * Ohm-measured zone unit whose command edits the zone's first figure as a table of polar rows.
 * EditShape turns each test point into an angle in degrees, a magnitude and a testing type, shows
 * ShapeZWindow, and rebuilds the test points from the returned rows by converting them back to
 * Cartesian points.
 */
using System.Linq;
using System.Numerics;
using System.Windows;
using System.Windows.Input;
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Models.Measures;
using Ralvevel.Frameworks.Relay.Models.Xrio;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using static Ralvevel.Frameworks.Relay.Models.Xrio.XrioData;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Specialized
{
    public partial class ZoneFormUnit
    {
        public ZoneFormUnit(string id, LocalString description = null, LocalString descriptionExtended = null, bool isActive = true, Zone data = null)
            : base(id, description, descriptionExtended, Measure.Ohm, isActive, data)
        { }

        #region EditShapeCommand
        private ICommand _EditShapeCommand;

        /// <summary>
        /// Редактирование произвольной зоны: opens ShapeZWindow over the first figure of the zone
        /// with its test points as "angle;magnitude;direction;" rows. On OK the rows become the
        /// figure's test points (points, not lines).
        /// </summary>
        public ICommand EditShapeCommand
        {
            get
            {
                // The command is created on first access and the same instance is returned after
                // that.
                if (_EditShapeCommand == null)
                    _EditShapeCommand = new RelayCommand(param => EditShape());
                return _EditShapeCommand;
            }
        }

        private void EditShape()
        {
            var zone = ValueOut.Data;
            if (zone == null || zone.Count == 0)
                return;
            var figure = zone[0];

            // Phase in radians is converted to degrees; for example, a point with Phase π/2 and
            // Mag 5 gives the row values 90 and 5.
            string data = string.Concat(figure.TestPoints.Select(x =>
                (x.Phase * 180 / System.Math.PI).ConvertTo<string>() + ";" + x.Mag.ConvertTo<string>() + ";" + x.TestingType + ";"));

            var window = new ShapeZWindow(data, this);
            window.ShowDialog();
            // Cancel leaves the data as it was passed in.
            if (window.m_stData == data)
                return;

            figure.TestPoints.Clear();
            foreach (DataGraf row in window.m_arrGraf)
            {
                // Degrees go back to radians. For example, dX 90 and dY 5 give the point (≈0, 5).
                Complex c = Complex.FromPolarCoordinates(row.dY, row.dX * System.Math.PI / 180);
                var point = new Zone.Figure.VektorElem(new Point(c.Real, c.Imaginary), row.m_stDirect);
                // The end equals the start, so each row becomes a single point rather than a
                // segment.
                point.VektorEnd = new Zone.Figure.VektorElem(new Point(c.Real, c.Imaginary), row.m_stDirect);
                point.ParentFigure = figure;
                figure.TestPoints.Add(point);
            }
            figure.LinePointType = false;
            XrioFiguresManipulator.FillGraphikFromTestPoints(figure);
            // The flag is set to false and then true, so the property passes through a change even
            // if it already held true.
            figure.ClearFlag = false;
            figure.ClearFlag = true;
        }
        #endregion
    }
}

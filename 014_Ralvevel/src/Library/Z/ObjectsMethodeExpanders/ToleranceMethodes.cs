using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Clipper2Lib;

namespace Ret_LibraryZ.ObjectsMethodeExpanders
{
    /// <summary>
    /// Допусковые контуры зоны: смещение многоугольника на заданное расстояние (библиотека Clipper2).
    /// </summary>
    public static class ToleranceMethodes
    {
        /// <summary>
        /// Четыре знака после запятой при округлении координат.
        /// </summary>
        private const int Precision = 4;

        /// <summary>
        /// Offsets the closed contour (points without the repeated closing one) by delta: a positive
        /// delta gives the outer contour, a negative one the inner. Corners are kept sharp (miter).
        /// Returns the resulting rings, open (the first point is not repeated); none when the inner
        /// contour vanishes.
        /// </summary>
        public static List<List<Point>> GetTolerance(List<Point> figure, double delta)
        {
            var path = new PathD(figure.Select(p => new PointD(p.X, p.Y)));
            PathsD result = Clipper.InflatePaths(new PathsD { path }, delta, JoinType.Miter, EndType.Polygon, 2.0, Precision);
            return result.Select(ring => ring.Select(p => new Point(p.x, p.y)).ToList()).ToList();
        }
    }
}

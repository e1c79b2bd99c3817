/*
 * Read-only list of two-dimensional points for a graph, paired with a brush for drawing. It is
 * built either from a point list or from a dictionary mapping x to y. Equality compares the points
 * in order and ignores the brush.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Ralvevel.Frameworks.Relay.Models.Graphs
{
    [TypeConverter(typeof(PointsContainerTypeConverter))]
    public class PointsContainer : System.Collections.ObjectModel.ReadOnlyCollection<Point>
    {
        /// <summary>
        /// Blue is the default, and the setter restores it when null is assigned, so Brush never
        /// returns null.
        /// </summary>
        private Brush _Brush = new SolidColorBrush(Colors.Blue);

        /// <summary>
        /// Each key-value pair becomes a point with the key as X. Points follow the dictionary's
        /// enumeration order, which a plain Dictionary does not promise to sort by key.
        /// </summary>
        public PointsContainer(IDictionary<double, double> points)
            : this(ConvertToList(points))
        {
        }

        /// <summary>
        /// ReadOnlyCollection wraps the given list without copying it, so later changes to that
        /// list show through.
        /// </summary>
        public PointsContainer(IList<Point> points)
            : base(points)
        {
        }

        public Brush Brush
        {
            get { return _Brush; }
            set { _Brush = value ?? new SolidColorBrush(Colors.Blue); }
        }

        private static IList<Point> ConvertToList(IDictionary<double, double> points)
        {
            var list = new List<Point>();

            foreach (var point in points)
            {
                list.Add(new Point(point.Key, point.Value));
            }

            return list;
        }

        /// <summary>
        /// Two containers are equal when they hold the same number of points and the points at each
        /// index have equal coordinates. An instance of a subclass can equal a base instance.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(obj, null))
            {
                return false;
            }

            if (ReferenceEquals(obj, this))
            {
                return true;
            }

            PointsContainer operand = obj as PointsContainer;

            if (ReferenceEquals(operand, null))
            {
                return false;
            }

            int count = this.Count;

            if (count != operand.Count)
            {
                return false;
            }

            for (int i = 0; i < count;i++ )
            {
                if (this[i] != operand[i])
                {
                    return false;
                }
            }

            return true;
        }
    }
}

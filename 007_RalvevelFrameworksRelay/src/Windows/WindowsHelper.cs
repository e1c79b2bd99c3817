/*
 * Static 2D geometry helpers for WPF points and vectors: point-to-line and point-to-segment
 * distances, nearest segment of a polyline, line and segment intersection, and shifting a point
 * sequence by a vector. GetDistanceToLine is the shared primitive used by the nearest-segment
 * search and, through LineContains, by the segment check in GetIntersection. GetIntersection
 * reports "no intersection" by returning PointNaN, which IsIntersected turns into a boolean.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Ralvevel.Frameworks.Relay.Windows
{
    public static class WindowsHelper
    {
        /// <summary>
        /// Sentinel that GetIntersection returns when there is no intersection; callers test its X
        /// and Y with Double.IsNaN.
        /// </summary>
        public static readonly Point PointNaN = new Point(Double.NaN, Double.NaN);
        public static readonly Point PointZero = new Point(0.0F, 0.0F);

        public static bool EqualsVectors(this Vector first, Vector second, Int32 decimals)
        {
            // Rounding each component first means 1.004 and 0.996 at two decimals both become 1.00
            // and match, while 1.004 and 1.006 become 1.00 and 1.01 and do not.
            return Math.Round(first.X, decimals) == Math.Round(second.X, decimals) && 
                   Math.Round(first.Y, decimals) == Math.Round(second.Y, decimals);
        }

        public static Double GetDistanceToStraight(Point p0, Point p1, Point p2)
        {
            // The cross product's magnitude is the area of the parallelogram on the two vectors,
            // so dividing by the base length p1-p2 gives the perpendicular distance from p0.
            return Math.Abs(Vector.CrossProduct(p2 - p0, p1 - p0) / (p1 - p2).Length);
        }

        public static Double GetDistanceToLine(Point p0, Point p1, Point p2)
        {
            // A positive dot product means p0 lies past the p2 end. With p1=(0,0), p2=(1,0),
            // p0=(2,0) it is 1, so the distance to p2, 1, is returned.
            if (Point.Subtract(p1, p2) * Point.Subtract(p2, p0) > 0.0D)
            {
                Vector vector = Point.Subtract(p2, p0);
                return vector.Length;
            }

            if (Point.Subtract(p2, p1) * Point.Subtract(p1, p0) > 0.0D)
            {
                return Point.Subtract(p1, p0).Length;
            }

            return GetDistanceToStraight(p0, p1, p2);
        }

        public static Int32 GetClosestSeqmentIndex(this Point point, IList<Point> pointCollection, Double offset = 0.0D)
        {
            Double distance = Double.PositiveInfinity;
            var closestIndex = -1;

            // Fewer than two points give no segments, so the result stays -1. On a tie the earlier
            // segment is kept because the comparison is strict.
            for (var i = 0; i < pointCollection.Count - 1; ++i)
            {
                Double currentDistance = GetDistanceToLine(point, pointCollection[i],
                    pointCollection[i + 1]);
                if (currentDistance < distance)
                {
                    distance = currentDistance;
                    closestIndex = i;
                    // Stops at the first segment within offset, even if a later one is closer.
                    if (distance <= offset)
                    {
                        break;
                    }
                }
            }

            return closestIndex;
        }

        public static Boolean IsIntersected(this Point p11, Point p12, Point p21, Point p22, Boolean isSeqment1, Boolean isSeqment2, Double seqmentOffset, out Point intersection)
        {
            intersection = GetIntersection(p11, p12, p21, p22, isSeqment1, isSeqment2, seqmentOffset);
            return !Double.IsNaN(intersection.X) && !Double.IsNaN(intersection.Y);
        }

        public static Boolean LineContains(Point p0, Point p1, Point p2, Double offset = 0.0F)
        {
            Double distance = GetDistanceToLine(p0, p1, p2);
            return distance <= offset;
        }

        public static Point GetIntersection(Point p11, Point p12, Point p21, Point p22, Boolean isSeqment1 = false, Boolean isSeqment2 = false, Double seqmentOffset = 1.0E-6D)
        {
            Double offsetY1 = p12.Y - p11.Y;
            Double offsetX1 = p12.X - p11.X;

            Double offsetY2 = p22.Y - p21.Y;
            Double offsetX2 = p22.X - p21.X;

            // Zero means the lines are parallel or coincident, so PointNaN is returned.
            Double determinant = offsetY1 * offsetX2 - offsetY2 * offsetX1;
            if (determinant != 0.0D)
            {
                Double p = offsetY1 * p11.X - offsetX1 * p11.Y;
                Double q = offsetY2 * p21.X - offsetX2 * p21.Y;
                // Cramer's rule on dy*x - dx*y = c. For (0,0)-(2,2) and (0,2)-(2,0): determinant
                // 8, p 0, q -4, giving (1,1).
                var intersection = new Point((offsetX2 * p - offsetX1 * q) / determinant, (offsetY2 * p - offsetY1 * q) / determinant);

                if ((!isSeqment1 || LineContains(intersection, p11, p12, seqmentOffset)) && (!isSeqment2 || LineContains(intersection, p21, p22, seqmentOffset)))
                {
                    return intersection;
                }
            }

            return PointNaN;
        }

        public static IEnumerable<Point> GetOffsetCollection(this IEnumerable<Point> points, Vector offset)
        {
            // Subtracts the offset from each point and is evaluated lazily on enumeration.
            return points.Select(x => Point.Subtract(x, offset));
        }
    }
}

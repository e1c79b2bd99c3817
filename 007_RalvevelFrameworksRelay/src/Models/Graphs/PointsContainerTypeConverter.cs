/*
 * Converts a points container to and from text where each point is written as x;y and points are
 * joined by '|'. For example, "0;1|2;3" holds the points (0,1) and (2,3). GetNativeString builds
 * that text from separate semicolon-separated lists of x values and y values. The two override
 * methods delegate to the public static FromString and ToString, which other code can also call
 * directly.
 */
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Text;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;

namespace Ralvevel.Frameworks.Relay.Models.Graphs
{
    public class PointsContainerTypeConverter : TextGenericTypeConverter<PointsContainer>
    {
        public static string GetNativeString(string xValues, string yValues)
        {
            // A null or empty list on either side, unequal counts, or any value that fails to
            // convert gives an empty string, never a partial result.
            if (!String.IsNullOrEmpty(xValues) && !String.IsNullOrEmpty(yValues))
            {
                // RemoveEmptyEntries means "1;;2" counts as two values and a trailing ';' is
                // ignored.
                string[] xItems = xValues.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                string[] yItems = yValues.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                int count = xItems.Length;

                // For example, x "1;2" and y "5;6" give "1;5|2;6", with each value rewritten
                // through ConvertToString.
                if (count == yItems.Length)
                {
                    StringBuilder sb = new StringBuilder();

                    for (int i = 0; i < count; i++)
                    {
                        double xValue;
                        double yValue;

                        if (!ConvertionHelper.TryConvertToDouble(xItems[i], out xValue) ||
                            !ConvertionHelper.TryConvertToDouble(yItems[i], out yValue))
                        {
                            return String.Empty;
                        }

                        // The separator goes before every point except the first, so there is no
                        // trailing '|'.
                        if (i != 0)
                        {
                            sb.Append("|");
                        }

                        sb.Append(ConvertionHelper.ConvertToString(xValue));
                        sb.Append(";");
                        sb.Append(ConvertionHelper.ConvertToString(yValue));
                    }

                    return sb.ToString();
                }
            }

            return String.Empty;
        }

        protected override PointsContainer ConvertGenericFromText(string stringValue)
        {
            return FromString(stringValue);
        }

        public static PointsContainer FromString(string value)
        {
            // Null or empty text yields an empty container, not null.
            List<Point> result = new List<Point>();
            if (!String.IsNullOrEmpty(value))
            {
                // Empty segments are kept here, unlike in GetNativeString. A trailing '|' or "||"
                // produces an empty point text, which makes the result null.
                string[] points = value.Split(new char[] { '|' });

                foreach (var point in points)
                {
                    var items = point.Split(new char[] { ';' });
                    if (items.Length == 2)
                    {
                        double x;
                        double y;

                        if (ConvertionHelper.TryConvert(items[0], out x) &&
                            ConvertionHelper.TryConvert(items[1], out y))
                        {
                            result.Add(new Point(x, y));

                            continue;
                        }
                    }

                    // Reached when a point lacks exactly two fields or a field fails to convert;
                    // one bad point makes the whole result null.
                    return null;
                }
            }

            return new PointsContainer(result);
        }

        protected override string ConvertGenericToText(PointsContainer value)
        {
            return PointsContainerTypeConverter.ToString(value);
        }

        /// <summary>
        /// Writes the first point without a leading '|' and prefixes each later point with one. An
        /// empty container gives an empty string, which FromString reads back as an empty
        /// container.
        /// </summary>
        public static string ToString(PointsContainer value)
        {
            int count = value.Count;

            if (count > 0)
            {
                Point point = value[0];
                StringBuilder sb = new StringBuilder();
                sb.Append(ConvertionHelper.ConvertToString(point.X));
                sb.Append(";");
                sb.Append(ConvertionHelper.ConvertToString(point.Y));

                for (int i = 1; i < count; i++)
                {
                    point = value[i];
                    sb.Append("|");
                    sb.Append(ConvertionHelper.ConvertToString(point.X));
                    sb.Append(";");
                    sb.Append(ConvertionHelper.ConvertToString(point.Y));
                }

                return sb.ToString();
            }

            return string.Empty;
        }
    }
}

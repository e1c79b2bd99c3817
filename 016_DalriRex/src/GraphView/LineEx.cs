/*
 * Holds the two end points of a line as a point-type object with its type set to Line. Each
 * coordinate property raises a change notice only when its value really changes, so setting the
 * same number twice raises nothing.
 */
using System;

namespace DalriRex.GraphView
{
    public class LineEx : PointEx
    {
        /// <summary>
        /// The fields are set directly here, so building a line raises no property change notices.
        /// </summary>
        public LineEx(double x1, double y1, double x2, double y2)
        {
            this.x1 = x1;
            this.x2 = x2;
            this.y1 = y1;
            this.y2 = y2;
            this.type = PointEx.Type.Line;
        }

        /// <summary>
        /// All four coordinates stay at 0.0 until they are set through the properties.
        /// </summary>
        public LineEx()
        {
            this.type = PointEx.Type.Line;
        }

        public double Y2
        {
            get {
                return y2;
            }
            set
            {
                // Doubles are compared exactly: 1.0 against 1.0 raises nothing, while 1.0 against
                // 1.0000001 raises a Y2 notice.
                if (y2 != value)
                {
                    y2 = value;
                    // The name passed must match the property name exactly for anything bound to
                    // Y2 to update.
                    RaisePropertyChanged("Y2");
                }
            }
        }

        public double Y1
        {
            get
            {
                return y1;
            }
            set
            {
                if (y1 != value)
                {
                    y1 = value;
                    RaisePropertyChanged("Y1");
                }
            }
        }

        public double X2
        {
            get
            {
                return x2;
            }
            set
            {
                if (x2 != value)
                {
                    x2 = value;
                    RaisePropertyChanged("X2");
                }
            }
        }

        public double X1
        {
            get
            {
                return x1;
            }
            set
            {
                if (x1 != value)
                {
                    x1 = value;
                    RaisePropertyChanged("X1");
                }
            }
        }

        private double x1 = 0.0;
        private double x2 = 0.0;
        private double y1 = 0.0;
        private double y2 = 0.0;
    }
}

using System;

namespace DalriRex.GraphView
{
    /// <summary>
    /// An arc given by centre, radius and angles; Chart counts its radius when working out extents.
    /// </summary>
    public class CircleEx : PointEx
	{
		double radius;
		double start_angle;
		double end_angle;
        /// <summary>
		/// Конструктор по центру окружности - помогает построить дугу.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		public CircleEx(double x, double y) : base(x, y)
		{
			// Both constructors set Arc after the base constructor has set Dot, so a circle always
			// reports Arc.
			type = Type.Arc;
		}


		public CircleEx()
		{
			type = Type.Arc;
		}

		/// <summary>
		/// Радиус окружности
		/// </summary>
		public double Radius { get { return radius; } set { if (radius != value) { radius = value; RaisePropertyChanged("Radius"); } } }
		/// <summary>
		/// Начало дуги окружтности
		/// </summary>
		public double StartAngle { get { return start_angle; } set { if (start_angle != value) { start_angle = value; RaisePropertyChanged("StartAngle"); } } }
		/// <summary>
		/// Конец дуги окружности
		/// </summary>
		public double EndAngle { get { return end_angle; } set { if (end_angle != value) { end_angle = value; RaisePropertyChanged("EndAngle"); } } }
    }
}

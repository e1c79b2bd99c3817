using System;
using RetBase.NotifyPropertyChanged;

namespace DalriRex.GraphView
{
    /// <summary>
    /// A chart vertex; X and Y raise change notifications only when the value really changes.
    /// </summary>
    public class PointEx : PropertyChangedBase
	{
		double x;
		double y;
        /// <summary>
        /// This nested Type names a point's kind; Chart.ChartType uses the SettingsModel Type
        /// instead.
        /// </summary>
        public enum Type
        {
            Dot,
            Line,
            Arc
        }
        /// <summary>
		/// Тип данной точки - только точка, линия, дуга
		/// </summary>

		
		public Type type;
        /// <summary>
		/// Конструктор без параметров - создает точку, для последующих построений векторных фигур
		/// </summary>
		public PointEx()
        {
            type = Type.Dot;
        }

        /// <summary>
		/// Конструктор по точке - для построения линий - помогает построить линию.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		public PointEx(double x, double y)
		{
			this.x = x;
			this.y = y;
            type = Type.Dot;
		}


		/// <summary>
		/// Координата по OY
		/// </summary>
		public double Y { get { return y; } set { if (y != value) { y = value; RaisePropertyChanged("Y"); } } }
		/// <summary>
		/// Координата по OX
		/// </summary>
		public double X { get { return x; } set { if (x != value) { x = value; RaisePropertyChanged("X"); } } }

		/// <summary>
		/// Преобразование в обычный тип Point
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static implicit operator PointEx(System.Windows.Point value)
		{
			// The conversions copy coordinates only; type, and for CircleEx the radius and angles,
			// are lost.
			return new PointEx(value.X, value.Y);
		}

		public static implicit operator System.Windows.Point(PointEx b)
		{
			return new System.Windows.Point(b.x, b.y);
		}
    }
}

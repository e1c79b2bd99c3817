using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Collections.ObjectModel;
using RetBase.NotifyPropertyChanged;
using DranoVan.Windows.Base;
using System.Windows;
using Type = DalriRex.GraphView.SettingsModel.Type;

namespace DalriRex.GraphView
{
    public class Chart : ObservableCollection<PointEx>, InterfaceBase
	{
		string _name;

		/// <summary>
		///  Наименование графика
		/// </summary>
		public string Name { get { return _name; } set { _name = value; } }
		/// <summary>
		/// Тип графика - точка, линия или дуга
		/// </summary>
		public Type ChartType { get; set; }

		/// <summary>
		/// Возвращает точку по координате OX с коэффициентом допуска - сравниваются отрезки
		/// </summary>
		/// <param name="x">Координата точки на OX</param>
		/// <param name="koeff">Допуск</param>
		/// <returns>Точка, находящаяся в данной окрестности</returns>
		public PointEx getItem(double x, double koeff)
		{
			// First throws InvalidOperationException when no point lies within koeff of x; with
			// several matches the earliest in collection order wins.
			return this.Where(p => (Math.Abs(p.X - x) <= koeff)).First();
		}

		int _id1;
		public int Id1 { get { return _id1; } set { _id1 = value; } }
		
		/// <summary>
		/// Перерисовать данный график
		/// </summary>
		public bool Updated{get; set;}

		public System.Windows.Media.SolidColorBrush FillPolyLine { get; set; }
		/// <summary>
		/// Является полярным
		/// </summary>
		public bool isPolar { get; set; }

		double _maxX, _maxY, _minX, _minY;
		public double MaxX { get { return _maxX; }  set { _maxX = value; } }
		public double MaxY { get { return _maxY; } set { _maxY = value; } }
		/// <summary>
		/// Минимальный X из всех точек графика
		/// </summary>
		public double MinX { get { return _minX; } set { _minX = value; } }
		/// <summary>
		/// Минимальный K из всех точек графика
		/// </summary>
		public double MinY { get { return _minY; } set { _minY = value; } }
		/// <summary>
		/// Вычисление для данного графика - максимумов
		/// </summary>
		public void CalculateMaximum()
		{
			// Extents start inverted so the first counted point sets all four; with no points, or
			// only infinite ones, they stay at MinValue and MaxValue.
			_maxX = Double.MinValue;
			_maxY = Double.MinValue;
			_minX = Double.MaxValue;
			_minY = Double.MaxValue;

			double r = 0;
			foreach (var p in this)
			{
				
				    // Exact type match, so a subclass of CircleEx would be measured as a bare
				    // point with radius zero.
				    if (p.GetType() == typeof(CircleEx)) r = ((CircleEx)p).Radius;
				else r = 0;

				// Infinite coordinates are skipped so one asymptote does not stretch the extents
				// to infinity; NaN is not filtered here.
				if (Double.IsInfinity(p.X) || Double.IsInfinity(p.Y)) continue;

				// An arc widens the box by its radius on every side, e.g. centre (2,3) with radius
				// 1 spans X 1..3 and Y 2..4.
				if (_maxX < p.X + r) _maxX = p.X + r;
				if (_maxY < p.Y + r) _maxY = p.Y + r;
				if (_minX > p.X - r) _minX = p.X - r;
				if (_minY > p.Y - r) _minY = p.Y - r;
			}
		   
		}
		/// <summary>
		/// Цвет данного графика
		/// </summary>
		public System.Windows.Media.SolidColorBrush Color { get { return color; } set { color = value; } }
		/// <summary>
		/// Тип штриховки - прямая линия или штриховки
		/// </summary>
		public Dashes DashStyle { get { return dash; } set { dash = value; } }

		public double? Thickness { get; set; }

		public enum Dashes { Dash1, Dash2, Dash3, Dash4 };

		private Chart _coverArea;
		public Chart CoverArea { get { return _coverArea; } set { _coverArea = value; } }

		private System.Windows.Media.SolidColorBrush color;
		private Dashes dash;

		/// <summary>
		/// Получить штриховку по виду штриховки
		/// </summary>
		/// <param name="dash_style">Вид штриховки - помогает заменить параметр штриховки тогда, когда он не был задан. В противном случае будет исключение</param>
		/// <returns></returns>
		public static System.Windows.Media.DoubleCollection getDashArray(Dashes dash_style)
		{
			System.Windows.Media.DoubleCollection new_dash = new System.Windows.Media.DoubleCollection();
            switch (dash_style)
            {
                // Each pair is dash length then gap, in units of line thickness; Dash1 has a zero
                // gap and so draws a solid line.
                case Dashes.Dash1: new_dash.Add(1); new_dash.Add(0); break;
                case Dashes.Dash2: new_dash.Add(2); new_dash.Add(7); break;
                case Dashes.Dash3: new_dash.Add(3); new_dash.Add(5); break;
                case Dashes.Dash4: new_dash.Add(2); new_dash.Add(4); break;
            }

			return new_dash;
		}

		/// <summary>
		/// -1 is the starting value before any contour fill type is assigned.
		/// </summary>
		private int counturType = -1;

		/// <summary>
		/// Тип закрашивания замкнутого контура
		/// </summary>
		public int CounturType { get { return counturType; } set { counturType = value; } }
        
		/// <summary>
		/// Cleared while a batch is added or cleared, so listeners can skip redrawing until the
		/// batch is done.
		/// </summary>
		public bool updateChart = true;
		/// <summary>
		/// Оптимизация точек - только для областей
		/// </summary>
		public void OptimizeGraph()
		{
		}

		/// <summary>
		/// Использутеся только в случае привязки SQL данных к графикам
		/// </summary>
		/// <param name="points"></param>
		public void AddRange(List<PointEx> points)
		{
			// An empty list returns at once, so no Add runs and updateChart is left untouched.
			if (points.Count == 0) return;

			// All points but the last go in with updateChart false; it is set back before the
			// final Add, so only that last change sees it true.
			updateChart = false;
			for (int i = 0; i < points.Count - 1; i++)
			{
				Add(points[i]);
			}
			updateChart = true;
			Add(points[points.Count - 1]);
		}

		public void ClearAll()
		{
			// Clear runs with updateChart false, and the flag is always restored afterwards.
			updateChart = false;
			Clear();
			updateChart = true;
		}

		int active_point = -1;
		/// <summary>
		/// Выделенная точка на графике. Определяется только для активного графика.
		/// </summary>
		public int Active_point { get { return active_point; } set { active_point = value; } }

		public bool InterseqContur
		{
			get
			{
				return interseqContur;
			}
			set
			{
				interseqContur = value;
			}
		}

		bool interseqContur;
    }
}

using System;
using System.Windows.Media;
using System.Collections.ObjectModel;

namespace DalriRex.GraphView
{
    public class Charts : ObservableCollection<Chart>, ChartBaseInterface
	{
		/// <summary>
		/// Минимальный X - для отрисовки графика
		/// </summary>
		public double MinX { get; set; }
        /// <summary>
        /// Максимальный X - для отрисовки графика
        /// </summary>
        public double MaxX { get; set; }
		/// <summary>
		/// Минимальный K - для отрисовки графика
		/// </summary>
		public double MinY { get; set; }
		/// <summary>
		/// Максимальный K - для отрисовки графика
		/// </summary>
		public double MaxY { get; set; }
		/// <summary>
		/// Является графиком, построенном в полярных координатах
		/// </summary>
		public bool isPolar { get; set; }
		/// <summary>
		/// Максимальное значение по радиусу в полярных координатах
		/// </summary>
		public double MaxPolar { get { return _maxPolar; } set { _maxPolar = value; } }

		/// <summary>
		/// Мера измерения - для OX
		/// </summary>

		public string MeasureX { get; set; }
		/// <summary>
		/// Мера измерения - для OY
		/// </summary>

		public string MeasureY { get; set; }

		/// <summary>
		/// Обозначение по OX в режиме прямоугольной системы координат
		/// </summary>
		public string DenotationX { get; set; }
        /// <summary> 
        /// Обозначение по OY в режиме прямоугольной системы координат
        /// </summary>
        public string DenotationY { get; set; }
		/// <summary> 
        ///  Обозначение по OX в режиме полярной системы координат. Обычно равняется обозначению по радиусу.
        /// </summary>
        public string DenotationXPolar { get; set; }
        /// <summary> 
        ///  Обозначение по OY в режиме полярной системы координат
        /// </summary>
        public string DenotationYPolar { get; set; }
		/// <summary>
		/// Проверка и обновление всех максимумов всех графиков
		/// </summary>
		/// <returns>Истина - если был обновлен; Ложь - если остался равным</returns>
		public bool DeepCalculateMaximum()
		{
			// Old extents are saved so the result can report whether anything moved.
			double oldMaxX = MaxX;
			double oldMaxY = MaxY;
			double oldMinX = MinX;
			double oldMinY = MinY;

			MaxX = Double.MinValue;
			MinX = Double.MaxValue;

			// In polar mode Y extents are not gathered from the charts, because they are copied
			// from X below.
			if (!isPolar)
			{
				MaxY = Double.MinValue;
				MinY = Double.MaxValue;
			}

			bool hasColumns = false;
			foreach (Chart chart in this)
			{
				if (chart.Count > 0) hasColumns = true;
				chart.CalculateMaximum();

				if (MaxX < chart.MaxX)
					MaxX = chart.MaxX;

				if (MinX > chart.MinX)
					MinX = chart.MinX;

				if (!isPolar)
				{
					if (MinY > chart.MinY)
						MinY = chart.MinY;

					if (MaxY < chart.MaxY)
						MaxY = chart.MaxY;
				}
			}
			// No points, or every point at one spot, would give a zero-width range, so a fixed
			// 0..1 box is used instead.
			if (!hasColumns || (MaxX == MinX && MaxY == MinY))
			{
				MaxX = 1;
				MaxY = 1;

				MinX = 0;
				MinY = 0;
			}
			if (isPolar)
			{
				// Polar plots are drawn on a square: the Y range mirrors X and MaxPolar takes the
				// largest X.
				MaxY = MaxX;
				MinY = MinX;

				MaxPolar = MaxX;
			}

			// The tolerance of 1e-8 keeps rounding noise from counting as a change.
			return Math.Abs(MaxX - oldMaxX) > 0.00000001 || Math.Abs(MaxY - oldMaxY) > 0.00000001
				|| Math.Abs(MinX - oldMinX) > 0.00000001 || Math.Abs(MinY - oldMinY) > 0.00000001;
		}
        /// <summary>
        /// Вычисление максимумов по всем графикам
        /// </summary>
		public void CalculateMaximum()
		{
			// Unlike DeepCalculateMaximum this does not recompute each chart, reads Y even in
			// polar mode and has no empty-case fallback, so it relies on each chart's extents
			// already being current.
			MaxX = Double.MinValue;
			MaxY = Double.MinValue;
			MinX = Double.MaxValue;
			MinY = Double.MaxValue;
			foreach (Chart chart in this)
			{
				if (MaxX < chart.MaxX) MaxX = chart.MaxX;
				if (MaxY < chart.MaxY) MaxY = chart.MaxY;

				if (MinX > chart.MinX) MinX = chart.MinX;
				if (MinY > chart.MinY) MinY = chart.MinY;
			}
		}


		/// <summary>
		/// Вычисляет максимумы по всем графикам, но задействованным только в одной ячейке
		/// </summary>
		/// <param name="pos">Номер графика</param>
		public void CalculateMaximum_OneDeep(int pos)
		{
			MaxX = Double.MinValue;
			MaxY = Double.MinValue;
			MinX = Double.MaxValue;
			MinY = Double.MaxValue;

			bool hasColumns = false;
			int i = 0;
			foreach (Chart chart in this)
			{
				if (chart.Count > 0) hasColumns = true;
				// Only the chart at pos is recomputed; the others take part with the extents they
				// already hold.
				if(i++ == pos)
					chart.CalculateMaximum();

				if (MaxX < chart.MaxX)
					MaxX = chart.MaxX;

				if (MinX > chart.MinX)
					MinX = chart.MinX;

				if (!isPolar)
				{
					if (MinY > chart.MinY)
						MinY = chart.MinY;

					if (MaxY < chart.MaxY)
						MaxY = chart.MaxY;
				}
			}
			// Unlike DeepCalculateMaximum, a single repeated point is not reset here, so a
			// zero-width range can come out.
			if (!hasColumns)
			{
				MaxX = 1;
				MaxY = 1;

				MinX = 0;
				MinY = 0;
			}
			if (isPolar)
			{
				MaxY = MaxX;
				MinY = MinX;

				MaxPolar = MaxX;
			}
		}


		/// <summary>
		/// Сохранять пропорции
		/// </summary>
		bool _saveProportioanal = false;
		public bool SaveProportioanal { get { return _saveProportioanal; } set { _saveProportioanal = value; } }

		private double _maxPolar = 10;
		private bool _updateCharts = true;
		public bool EnableUpdateCharts { get { return _updateCharts; } }

		/// <summary>
		/// Установить прорисовку чертежа. Автоматически вызывает перерисовку.
		/// </summary>
		public void setEnableUpdateCharts() { _updateCharts = true; if (OnUpdateCharts != null) OnUpdateCharts(_updateCharts); }
		/// <summary>
		/// Установить не прорисовку чертежа. Автоматически вызывает перерисовку.
		/// </summary>
		public void setDisableUpdateCharts() { _updateCharts = false; if (OnUpdateCharts != null) OnUpdateCharts(_updateCharts); }

		public delegate void UpdateChartsHandler(bool refresh);

		/// <summary>
		/// Событие подключения и отключения ридиректа на чертеж
		/// </summary>
		public event UpdateChartsHandler OnUpdateCharts;

		int active = -1;

		/// <summary>
		/// Установить активный график - перезагружает данный график. Полезно, когда добавили новую точку. В ином случае можно пользоваться свойством Active.
		/// </summary>
		/// <param name="num">Номер активного графика</param>
		public void setActiveChart(int num)
		{
			// Unlike the Active setter, this also raises OnUpdateCharts so the chart is reloaded.
			active = num;
			if (OnUpdateCharts != null) OnUpdateCharts(_updateCharts);
		}


		/// <summary>
		/// Активный график
		/// </summary>
		public int Active
		{
			get
			{
				return active;
			}
			set
			{
				active = value;
			}
		}

		/// <summary>
		///  Цвет графика, который является активным
		/// </summary>
		public System.Windows.Media.SolidColorBrush ActiveBrush { get; set; }
		/// <summary>
		/// Установить активный график и выделить точку. Активность выделения снимается со всех графиков - кроме выделяемого. Это нужно, чтобы была возможность вывести несколько точек на экран.
		/// </summary>
		/// <param name="chart">Номер графика</param>
		/// <param name="point">Номер точки</param>
		public void setActivePoint(int chart, int point)
		{
			// Selection is cleared on every chart first, so only one chart keeps a highlighted
			// point.
			foreach (Chart c in this)
			{
				c.Active_point = -1;
			}
			// The guard covers only an empty collection; chart must still be a valid index.
			if(this.Count > 0)
				// Оставим, так как в ином случае будет падать в случае обращения к графику
				this[chart].Active_point = point;

			// Redraw is forced on for this one notification and then left off, whatever it was
			// before.
			_updateCharts = true;
			if (this.OnUpdateCharts != null) this.OnUpdateCharts(_updateCharts);
			_updateCharts = false;
		}
    }
}

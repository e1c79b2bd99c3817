using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using static DiagramsOscilograms.GraphikaZones;
using static DiagramsOscilograms.GraphikaZones.Structures.SetkaStructure;
using VectorControl;

namespace DiagramsOscilograms
{
	/// <summary>
	/// All state here is static, so only one panel's markers can be tracked at a time.
	/// </summary>
	class Markers
	{
		public class Marker
		{
			public enum type { horiz, vert, parahoriz, paravert, spectrArea }

			public bool spectr;

			/// <summary>
			/// Index into the regions list; every drawing call indexes RegionsList with it, so it
			/// must stay within that list's bounds.
			/// </summary>
			public int CurrentRectangleIndex;//Это для того, чтобы двигать маркер по области

			public PointF PointsCoord;

			public PointF PixelCoord;

			public double UpOffset = 30;

			public RectangleF PixRect = new RectangleF();//хранится пиксельный прямоугольник положения

			public Pen LinePen = new Pen(Color.Blue, 1);//линия маркера

			public Color StringColor = Color.Black;

			public Pen FillPen = new Pen(Color.LightGray, 1);//заполнение маркера

			public type tip = type.vert;

			public string podpis = "";

			public Font Font = new Font("TimesNewRoman", 8);
		}

		public static List<Marker> MarksList = new List<Marker>();


		/// <summary>
		/// Для того, чтобы можно было выставить 2 маркера пересекающиеся в областях и чтобы маркер одной области не переходил
		/// в другую, приходится заводить дополнительного листа для проверки двух маркеров вместе, причем должны быть одинаковые: проверено логикой.
		/// </summary>
		public static List<List<Marker>> ParaMarkers = new List<List<Marker>>();


		/// <summary>
		/// нужно для определения координат прямоугольника/маркера, когда они неожиданно появляются в панели...
		/// </summary>
		public static int CurrentRectangleIndex = 0;


		public static System.Drawing.Graphics CurrentGraphics;

		/// <summary>
		/// -1 means no single marker is being dragged; otherwise it is an index into MarksList.
		/// </summary>
		public static int MovableInd = -1;

		/// <summary>
		/// Together with the next field this addresses ParaMarkers[Ind][Jnd]; both must be -1 or
		/// valid for the pair being dragged.
		/// </summary>
		public static int MovablePartnersInd = -1;
		public static int MovablePartnersJnd = -1;

		public static int LastMoovable = -1;

		public static DbPanel panel;

		/// <summary>
		/// на случай Холи маркеров, чтобы двигать только верхний маркер
		/// </summary>
		public static int LastRectDown = 0;

		public static bool SIngleMarker = true;

		public static bool HolyMarker = true;




		//Диаграммное
		//На списке прямоугольников вызывать процедуру
		//для каждого прямоугольника проверяется, попадает ли в него вошедший прямоугольник
		/// <summary>
		/// Ищет элемент в списке RegionsList прямоугольников, прилегающих к области, который ограничивает вошедший размер
		/// </summary>
		/// <param name="RegionsList"></param>
		/// <param name="EnterPoint"></param>
		public static void FIndIndexOfCurrentRectangle(List<SetkaRegion> RegionsList, PointF EnterPoint)
		{
			for (int IndSetka = 0; IndSetka < RegionsList.Count; IndSetka++)
			{
				try
				{
					// The loop does not stop at the first hit, so when regions overlap the last
					// matching region wins.
					if (IndSetka < RegionsList.Count
					    && RegionsList[IndSetka].PixelRectangleInPanel.IntersectsWith(new RectangleF(EnterPoint, new SizeF(1, 1))))
					{
						CurrentRectangleIndex = IndSetka;

						if (MovableInd != -1)
						{
							MarksList[MovableInd].CurrentRectangleIndex = IndSetka;
						}

						if (MovablePartnersInd != -1 && MovablePartnersJnd != -1)
						{
							ParaMarkers[MovablePartnersInd][MovablePartnersJnd].CurrentRectangleIndex = IndSetka;
						}
					}
				}
				catch
				{
					//do nothing
				}
			}
		}

		/// <summary>
		/// Рисуем маркеры, в money листе и fifo
		/// </summary>
		/// <param name="PrMrChX"></param>
		/// <param name="PrMrChY"></param>
		/// <param name="SingleMrChX"></param>
		/// <param name="SingleMrChY"></param>
		public static void DrawMarks(bool PrMrChX, bool PrMrChY, bool SingleMrChX, bool SingleMrChY, List<SetkaRegion> RegionsList, GraphikaZones GZ)
		{
			// Clipping to the panel keeps full-height and full-width marker lines from drawing
			// outside it.
			CurrentGraphics.SetClip(panel.ClientRectangle);
			for (int IndParaFifo = 0; IndParaFifo < ParaMarkers.Count; IndParaFifo++)
			{
				//Заполнить промежуток между маркерами
				DrawAreaBetweenMarkers(IndParaFifo, GZ);
				for (int IndParaMoney = 0; IndParaMoney < ParaMarkers[IndParaFifo].Count; IndParaMoney++)
				{
					DrawSingleMrk(ParaMarkers[IndParaFifo][IndParaMoney], RegionsList);
				}
			}
			for (int IndSingl = 0; IndSingl < MarksList.Count; IndSingl++)
			{
				DrawSingleMrk(MarksList[IndSingl], RegionsList);
			}
		}


		public static void DrawAreaBetweenMarkers(int Ind, GraphikaZones GZ)
		{
			// With fewer or more than two markers the list stays empty and the loop below draws no
			// distance.
			List<PointF> ListOfPoints = new List<PointF>();//Используется для отображения области между измерительными маркерами
			//Пока можно только 2 маркера использовать, чтобы не парить себе мозг
			if (ParaMarkers[Ind].Count == 2)
			{
				// For two markers the list holds two points, so the loop below runs exactly once
				// and the polygon is a single line between the marker lines.
				ListOfPoints.Add(new PointF(ParaMarkers[Ind][0].PixRect.Left, ParaMarkers[Ind][0].PixRect.Bottom));

				if (ParaMarkers[Ind][0].tip == Marker.type.parahoriz)
					ListOfPoints.Add(new PointF(ParaMarkers[Ind][1].PixelCoord.X, ParaMarkers[Ind][0].PixRect.Bottom));
				else
					ListOfPoints.Add(new PointF(ParaMarkers[Ind][0].PixRect.Left, ParaMarkers[Ind][1].PixelCoord.Y));

				float Xmi = Math.Min(ParaMarkers[Ind][0].PixelCoord.X, ParaMarkers[Ind][1].PixelCoord.X);
				float Xma = Math.Max(ParaMarkers[Ind][1].PixelCoord.X, ParaMarkers[Ind][0].PixelCoord.X);
				float Ymi = Math.Min(ParaMarkers[Ind][0].PixelCoord.Y, ParaMarkers[Ind][1].PixelCoord.Y);
				float Yma = Math.Max(ParaMarkers[Ind][0].PixelCoord.Y, ParaMarkers[Ind][1].PixelCoord.Y);


				// The shaded band spans the whole region of the first marker across the other
				// axis.
				RectangleF CurrSetkaRect = GZ.RegionsList[ParaMarkers[Ind][0].CurrentRectangleIndex].PixelRectangleInPanel;


				RectangleF PartnersMarkerFillRect =
					new RectangleF(new PointF(Xmi, CurrSetkaRect.Top), new SizeF(Xma - Xmi, CurrSetkaRect.Height));
				// Example: paravert markers at Y 40 and 100 shade a strip 60 pixels high across
				// the region width.
				if (ParaMarkers[Ind][0].tip == Marker.type.paravert)
				{
					PartnersMarkerFillRect =
						new RectangleF(new PointF(CurrSetkaRect.Left, Ymi), new SizeF(CurrSetkaRect.Width, Yma - Ymi));
				}

				CurrentGraphics.FillRectangle(new SolidBrush(Color.FromArgb(150, 150, 150, 150)), PartnersMarkerFillRect);
			}


			//Отобразить линии
			if (ListOfPoints.Count > 1)
				CurrentGraphics.DrawPolygon(new Pen(Color.DarkKhaki, 1), ListOfPoints.ToArray());

			for (int i = 0; i < ListOfPoints.Count - 1; i++)
			{
				PointF PoiStr = new PointF((ListOfPoints[i + 1].X + ListOfPoints[i].X) / 2, (ListOfPoints[i + 1].Y + ListOfPoints[i].Y) / 2);
				// Delta is in data units, not pixels, and is shown rounded to 5 decimals at the
				// midpoint of the two points.
				double Delta = Math.Abs(ParaMarkers[Ind][i].PointsCoord.X - ParaMarkers[Ind][i + 1].PointsCoord.X);

				if (ParaMarkers[Ind][i].tip == DiagramsOscilograms.Markers.Marker.type.paravert)
				{
					Delta = Math.Abs(ParaMarkers[Ind][i].PointsCoord.Y - ParaMarkers[Ind][i + 1].PointsCoord.Y);
				}

				CurrentGraphics.DrawString(Math.Round(Delta, 5).ToString(), new Font("TimesNewRoman", 9, FontStyle.Bold), new SolidBrush(Color.Black), PoiStr);
			}
		}



		public static void DrawSingleMrk(Marker m, List<SetkaRegion> RegionsList)
		{
			try
			{
				// This must run first because it recomputes PixelCoord and PixRect, which the
				// drawing below uses.
				FillMarkerByCoord(m, RegionsList);
				if ((m.tip == Marker.type.horiz) || (m.tip == Marker.type.parahoriz))//То линия вертикальная
				{
					// horiz and parahoriz markers are drawn as vertical lines because they mark an
					// X position.
					CurrentGraphics.DrawLine(m.LinePen, new PointF(m.PixelCoord.X, 0), new PointF(m.PixelCoord.X, panel.Height));
				}
				else//То линяя горизонтальная
				{
					CurrentGraphics.DrawLine(m.LinePen, new PointF(0, m.PixelCoord.Y), new PointF(panel.Width, m.PixelCoord.Y));
				}

				//Заполнить фигуру под подписью
				CurrentGraphics.FillRectangle(new SolidBrush(m.FillPen.Color), m.PixRect.Location.X, m.PixRect.Location.Y, m.PixRect.Width, m.PixRect.Height);

				//Рисуем подпись
				CurrentGraphics.DrawRectangle(m.LinePen, m.PixRect.Location.X, m.PixRect.Location.Y, m.PixRect.Width, m.PixRect.Height);
				CurrentGraphics.DrawString(m.podpis, m.Font, new SolidBrush(m.StringColor), m.PixRect);
			}
			catch
			{ }
		}




		/// <summary>
		/// УУУУУУУУУУУУУУУУУУУУХХХХХХХХХХХХХХХХХХХХААААААААААААААААААААААА! Наконец заработало ))). Вычисление строки - не в 
		/// пиксельные координаты и вычисление области в пикселях, которая захватывает данная строка.
		/// </summary>
		/// <param name="mark">Маркер, для которого нужно установить подпись и область подписи</param>
		private static void FillMarkerByCoord(Marker mark , List<SetkaRegion> RegionsList)
		{
			//Переводим координаты в плавающие пиксель, необходимо для отображения маркера на текущем прямоуголнике положения
			mark.PixelCoord = GraphikaZones.Operations.ConvertCoordToPixel(mark.PointsCoord, RegionsList[mark.CurrentRectangleIndex]);

			//флаг, True - подпись необходимо сделать горизонтальной, false - вертикальной
			bool HorizFlag = true;

			SizeF CurrStr = new SizeF();
			// CountAfterX and CountAfterY give the number of decimals used for labels in this
			// region.
			int CountY = RegionsList[mark.CurrentRectangleIndex].CountAfterY;
			int CountX = RegionsList[mark.CurrentRectangleIndex].CountAfterX;
			//Сначала проверяется тип маркера
			//Если маркер является по горизонтали или парамаркером по вертикали, то подписываться считаются
			//координаты по Y
			if (mark.tip == (Marker.type.paravert) ||
				(mark.tip == Marker.type.vert))
			{
				//приводим координату Y к формату по порядку выбранной точности в этой сетке
				double StrCoord = Math.Round(mark.PointsCoord.Y, CountY);
				//Вычисляем занимаемое пиксельное пространство нашей строкой
				CurrStr = String2Pixels(StrCoord.ToString(), mark.Font, CurrentGraphics, true);
				// The label holds Y for vert and paravert, and X for all other types.
				HorizFlag = false; //Подписываться будем по вертикали.
			}
			else /*Берем координату для подписи по оси Х*/
			{
				double StrCoord = Math.Round(mark.PointsCoord.X, CountX);
				//Вычисляем занимаемое пиксельное пространство нашей строкой
				CurrStr = String2Pixels(StrCoord.ToString(), mark.Font, CurrentGraphics, true);
			}

			//Заполняем подпись под маркер
			if (HorizFlag)
			{//приводим координату X к формату по порядку выбранной точности в этой сетке
				mark.podpis = Math.Round(mark.PointsCoord.X, CountX).ToString();
			}
			else
			{//приводим координату Y к формату по порядку выбранной точности в этой сетке
				mark.podpis = Math.Round(mark.PointsCoord.Y, CountY).ToString();
			}

			// The label box is enlarged by 10%, e.g. a 40x12 text gets a 44x13.2 box.
			CurrStr.Width = CurrStr.Width * 1.1f;
			CurrStr.Height = CurrStr.Height * 1.1f;

			//Создаем пиксельные координаты подписи пока без масштабирования
			mark.PixRect = new RectangleF(
				new PointF(mark.PixelCoord.X - CurrStr.Width / 2, (int)(mark.PixelCoord.Y - CurrStr.Height / 2)), CurrStr);
		}

		/// <summary>
		/// Когда пытаемся приблизить маркер, метод не работает ((
		/// </summary>
		/// <param name="mark"></param>
		private static void BringMarkerToCentr(Marker mark)
		{
		}

		/// <summary>
		/// Переводим строку в пиксели!
		/// </summary>
		/// <param name="stroka"></param>
		/// <param name="Shrift"></param>
		/// <param name="g"></param>
		/// <param name="horiz"></param>
		/// <returns></returns>
		public static SizeF String2Pixels(String stroka, Font Shrift, Graphics g, bool horiz)
		{
			SizeF LastSizeF;

			if (horiz)
				LastSizeF = g.MeasureString(stroka, Shrift);
			else
				LastSizeF = g.MeasureString(stroka, Shrift, 100);
			return LastSizeF;
		}

		/// <summary>
		/// Функция, обрабатывающая подвижные маркеры на направления
		/// </summary>
		/// <param name="EnterPoint"></param>
		public static void FindMovebleRectangleFromPartnersMarkers(PointF EnterPoint)
		{
			for (int i = 0; i < ParaMarkers.Count;++ i)
			{
				for (int j = 0; j < ParaMarkers[i].Count; ++j)
				{
					if (ParaMarkers[i][j].PixRect.IntersectsWith(new RectangleF(EnterPoint, new SizeF(1, 1))))
					{
						MovablePartnersInd = i;
						MovablePartnersJnd = j;
						LastMoovable = i;
						// A hit on a pair marker switches dragging into pair mode; the last hit in
						// list order wins.
						SIngleMarker = false;

						ParaMarkers[i][j].CurrentRectangleIndex = CurrentRectangleIndex;
					}
				}
			}
		}

		public static void FindMoveblerectangle(PointF EnterPoint)
		{
			for (int i = 0; i < MarksList.Count; ++ i)
			{
				if (MarksList[i].PixRect.IntersectsWith(new RectangleF(EnterPoint, new SizeF(1, 1))))
				{
					MovableInd = i;
					LastMoovable = i;
					SIngleMarker = true;
					// The dragged marker is moved to the region found by the last region search.
					MarksList[LastMoovable].CurrentRectangleIndex = CurrentRectangleIndex;
				}
			}
		}

		/// <summary>
		/// Функция проверки того, создался ли уже один маркер из пары
		/// </summary>
		/// <param name="mtype"></param>
		public static bool SearchUncompletedMarkersAndDelThem(Marker.type mtype)
		{
			// Returns false when a type mismatch is found, and also when nothing is pending; true
			// only when a pending marker of the same type was removed.
			bool retVal = true; //TRUE - не отжались маркеры

			if (MovableInd != -1 && MarksList.Count > 0)
			{//Если с одиночным существует проблема - то проверять нечего
				if (mtype != MarksList[MovableInd].tip)//Если тип не совпадает - то из-за этого удаление
					retVal = !retVal;//Тип не совпал

				// A pending single marker is removed whatever its type, so a new one can replace
				// it.
				MarksList.RemoveAt(MovableInd);
				MovableInd = -1; //ну и больше не надо проверять ничего ))
				return retVal;
			}
			if (MovablePartnersInd != -1)
			{//Если с одпарным маркером ничего не случилось и у нас действительно только один
             //такой есть... 
				if (mtype != ParaMarkers[MovablePartnersInd][0].tip)//Если тип не совпадает - то из-за этого удаление
					retVal = !retVal; //Тип не совпал

				// The whole pair group is removed, including a partner that was already placed.
				ParaMarkers.RemoveAt(MovablePartnersInd);
				MovablePartnersInd = -1;//ну и больше не надо проверять ничего ((
				return retVal;
			}
			return !retVal;
		}

		public static void ChangeRectangeLocation(List<SetkaRegion> RegionsList, PointF point, bool first = false)
		{
			if (MovableInd < Markers.MarksList.Count && MovableInd != -1)
			{
				float RectPixWidth = MarksList[MovableInd].PixRect.Width / 2;
				float RectPixHeight = MarksList[MovableInd].PixRect.Height / 2;
				MarksList[MovableInd].PixRect = new RectangleF(new PointF(point.X - RectPixWidth, point.Y - RectPixHeight),
				                                               new SizeF(RectPixWidth * 2, RectPixHeight * 2));
				// The -1 passed with the whole region list lets the conversion pick the region
				// from the point.
				MarksList[MovableInd].PointsCoord = GraphikaZones.Operations.ConvertPixelToCoord(point, RegionsList, -1);
			}
		}

		public static void ChangePartnersRectangeLocation(PointF point, int Ind, int Jnd, List<SetkaRegion> RegionsList)
		{                                                                                                                                                               //Выиграть перетаскивание парных маркеров одно вниз-вверх, другое влево-вправо
			if (Ind < ParaMarkers.Count && Jnd < ParaMarkers[Ind].Count)
			{
				Marker CurMark = ParaMarkers[Ind][Jnd];
				// (Jnd + 1) % 2 assumes a pair holds exactly two markers; e.g. Jnd 1 gives partner
				// 0. A lone marker stands as its own partner.
				Marker PartnerMark = ParaMarkers[Ind].Count > 1 ? ParaMarkers[Ind][(Jnd + 1) % 2] : CurMark;

				float RectWidth = CurMark.PixRect.Width / 2;
				float RectHeight = CurMark.PixRect.Height / 2;
				CurMark.PixRect = new RectangleF(new PointF(point.X - RectWidth, point.Y - RectHeight),
				                                 new SizeF(RectWidth * 2, RectHeight * 2));

				CurMark.PointsCoord = GraphikaZones.Operations.ConvertPixelToCoord(point, RegionsList, -1);

				ParaMarkers[Ind][Jnd] = CurMark;
				//Если маркеры находятся в разных областях, необходимо переделать положение маркера второй области
				if (PartnerMark.CurrentRectangleIndex != CurMark.CurrentRectangleIndex)
				{
					// If the partner lies in another region, it is moved onto the dragged marker
					// so both share one region and the shaded band can be built.
					PartnerMark.CurrentRectangleIndex = CurMark.CurrentRectangleIndex;
					PartnerMark.PixRect = CurMark.PixRect;
					PartnerMark.PointsCoord = CurMark.PointsCoord;
				}
			}
			else
			{
				// An out-of-range pair index ends pair dragging instead of throwing.
				Markers.MovablePartnersInd = -1;
				Markers.MovablePartnersJnd = -1;
			}
		}
	}
}

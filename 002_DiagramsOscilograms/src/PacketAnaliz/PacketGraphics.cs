/*
 * Draws packet-analysis output with GDI+ on the static Graphics g. GlobalData.dtype selects either
 * a bar diagram of GlobalData.GroupsOfPackets or a line graph of Points with axis labels. DrawData
 * is the entry point. On the graph path, DrawGraphikSignal measures label text to set LeftOffset,
 * derives PixelDataRegion and the Xkoef/Ykoef scales from CoordRegion, and draws the curve through
 * a transform. DrawSetkaSignal then resets the transform and reuses those scales to place grid
 * labels in pixels, so the two must run in that order. The caller must set g, VizualStruct and
 * Points beforehand, because nothing here creates them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
namespace DiagramsOscilograms.PacketAnaliz
{
    public class PacketGraphics
    {
        public List<double> Xmas;
        /// <summary>
        /// Curve vertices in signal coordinates; the matrix built in DrawGraphikSignal maps them to
        /// pixels.
        /// </summary>
        public PointF[] Points;
        public static Graphics g;
        #region Структура графических данных
        public class VizualData
        {
            public class Diagramms
            {
                /// <summary>
                /// PixelRegion is the whole drawing area in pixels, and PixelDataRegion is that
                /// area minus the left strip reserved for Y labels.
                /// </summary>
                public Rectangle PixelRegion = new Rectangle();
                public Rectangle PixelDataRegion = new Rectangle();

                /// <summary>
                /// CoordRegion is the visible part of the signal in its own units; it is the
                /// divisor for Xkoef and Ykoef (pixels per unit).
                /// </summary>
                public RectangleF CoordRegion = new RectangleF();
                public RectangleF MaxCoordRegion = new RectangleF();

                public static double LineikaBottom = 20;

                public float Xkoef = 1;
                public float Ykoef = 1;

                public double TimeRange = 1;
                public double ZoomKoef = 1;
            }
            public class LentaScroll{

            }
            public Diagramms diagramm = new Diagramms();
        }

        public VizualData VizualStruct;
        #endregion
        #region Цикл ручной отрисовки

        public void DrawMiddleLine()
        {
            int pos = VizualStruct.diagramm.PixelRegion.Top + VizualStruct.diagramm.PixelRegion.Height / 2;

            g.DrawLine(new Pen(Color.Black),new Point(VizualStruct.diagramm.PixelDataRegion.Left,pos),
                new Point(VizualStruct.diagramm.PixelDataRegion.Right,pos));
        }

        public void DrawScroll()
        {
           
        }

        

        /// <summary>
        /// The Diagramm branch requires at least one group, because DrawGroupsOfpackets divides by
        /// the group count and calls Max, which throws on an empty sequence.
        /// </summary>
        public void DrawData(Rectangle DrawRectangle)
        {
            // Отрисовка разделителя
            DrawHorizLineika(GlobalData.UpRect);
            if ((GlobalData.DrawType.Diagramm == GlobalData.dtype) && GlobalData.GroupsOfPackets.Count > 0)
            {
                DrawGroupsOfpackets(GlobalData.GroupsOfPackets);
            }
            if ((GlobalData.DrawType.Graphik == GlobalData.dtype))
            {
                DrawGraphik();
                DrawScroll();
            }
        }
        private void DrawSetkaSignal()
        {
            g.ResetTransform();
            DrawSetka();
            g.ResetTransform();
            DrawMiddleLine();
        }
        /// <summary>
        /// Example: PixelDataRegion.Width 400 and CoordRegion.Width 200 give Xkoef 2. A negative
        /// CoordRegion.Height gives a negative Ykoef, which flips the Y axis. When the PixelRegion
        /// side is 0, the previous factor is kept.
        /// </summary>
        public void CalcMkoef()
        {

            if (VizualStruct.diagramm.PixelRegion.Width != 0)
            {
                VizualStruct.diagramm.Xkoef = VizualStruct.diagramm.PixelDataRegion.Width / VizualStruct.diagramm.CoordRegion.Width;
            }

            if (VizualStruct.diagramm.PixelRegion.Height != 0)
            {
                VizualStruct.diagramm.Ykoef = (VizualStruct.diagramm.PixelDataRegion.Height) / VizualStruct.diagramm.CoordRegion.Height;
            }

        }
        public void DrawGraphik()
        {
            DrawGraphikSignal();

            DrawSetkaSignal();
        }

        #region Временные штуки
        Pen GraphikaPen = new Pen(Color.Blue);
        Font shrift = new Font("TimesNewRoman", 8, FontStyle.Regular);
        Matrix Matrica = new Matrix();
        #endregion

        void DrawSetka()
        {
            List<int> XselectedVals = new List<int> ();
            List<double >YselectedVals = new List<double> ();
            int BottomOffset = 0;
            int LeftOffset = 0;
            CalcListOfSetkaValues(ref XselectedVals,ref YselectedVals);
            DrawListOfSetkaVals(XselectedVals, YselectedVals, BottomOffset, LeftOffset);
        }
        public SolidBrush TextBrush = new SolidBrush(Color.Black);
        Pen LinePen = new Pen(new SolidBrush(Color.Black), 1);
        Pen ScrollPen = new Pen(new SolidBrush(Color.Gray), 3);

        /// <summary>
        /// Подогнанное стандартное удаление вправо для нижнего поля диаграммы
        /// </summary>
        public int LeftOffset = 0;

        /// <summary>
        /// Подогнанное стандартное удаление вниз для нижнего поля диаграммы
        /// </summary>
        public int BottomOffset = 0;

        void CreateDataPixelRegion()
        {
            
           
            Rectangle rect = VizualStruct.diagramm.PixelRegion;
            // Keeps the full height and shifts the left edge right by LeftOffset. Example:
            // PixelRegion (0,0,500,200) with LeftOffset 25 gives (25,0,475,200).
            VizualStruct.diagramm.PixelDataRegion = new Rectangle(new Point(rect.X + LeftOffset, rect.Y), new Size(rect.Width - LeftOffset, rect.Height));
        }


        void DrawListOfSetkaVals(List<int> Xvalues, List<double> Yvalues, int BottomOffset, int LeftOffset)
        {


            double i;

            PacketGraphics.VizualData.Diagramms Dg = VizualStruct.diagramm;
            for (i = 0; i < Xvalues.Count; i++)
            {
                // Example: value 30, Xkoef 2 and data Left 25 put the label at x 85, 7 pixels
                // below the data area, with a 5-pixel tick under it.
                PointF p = new PointF((System.Single)(Xvalues[(int)i] * Dg.Xkoef + Dg.PixelDataRegion.Left), (System.Single)Dg.PixelDataRegion.Bottom + 7);

                g.DrawString(Xvalues[(int)i].ToString(), shrift, TextBrush, p);
                g.DrawLine(LinePen, p, new PointF(p.X, p.Y + 5));
            }

            g.DrawLine(LinePen, Dg.PixelDataRegion.Location, new Point(Dg.PixelDataRegion.Left, Dg.PixelDataRegion.Bottom));

            for (int j = 0; j < Yvalues.Count; j++)
            {
                // The Y position is measured from half the data height and does not add
                // PixelDataRegion.Top.
                PointF p = new PointF(Dg.PixelRegion.Left, (System.Single)Yvalues[j] * Dg.Ykoef + Dg.PixelDataRegion.Height/2);
                g.DrawString(Yvalues[j].ToString(), shrift, TextBrush, p);
                g.DrawLine(LinePen, p, new PointF(p.X, p.Y));
            }



        }
        void CalcListOfSetkaValues(ref List<int> Xvalues, ref List<double> Yvalues)
        {


            SizeF Xmax = g.MeasureString(((int)VizualStruct.diagramm.CoordRegion.Width).ToString(), shrift);
            int dx = (int)(Xmax.Width + 10);

            PacketGraphics.VizualData.Diagramms Dg = VizualStruct.diagramm;

            // The step is the widest X label plus 10 pixels, converted to signal units. Example: a
            // 20-pixel label gives dx 30; with Xkoef 2 the step is 15, so a range of 0 to 100
            // yields 0, 15, …, 90.
            for (float i = Dg.CoordRegion.Left; i < Dg.CoordRegion.Right; i += dx / Dg.Xkoef)
            {
                Xvalues.Add((int)i);

            }

            SizeF Ymax = g.MeasureString(((int)VizualStruct.diagramm.CoordRegion.Top).ToString(), shrift);
            int dy = (int)(Ymax.Height + 10);

            // Values appear only when CoordRegion.Height is negative. Then Bottom lies below Top
            // and Ykoef, and therefore the step, is negative, so i counts down from Top.
            for (double i = Dg.CoordRegion.Top; i > Dg.CoordRegion.Bottom; i += dy / Dg.Ykoef)
            {
                Yvalues.Add((int)i);

            }

        }

        void DrawGraphikSignal()
        {
            SizeF Ymax = g.MeasureString(((int)VizualStruct.diagramm.CoordRegion.Top).ToString(), shrift);
            // The label strip is as wide as the text of CoordRegion.Top plus 5 pixels, and
            // CreateDataPixelRegion relies on this width.
            LeftOffset = (int)Ymax.Width + 5;

            SizeF Xmax = g.MeasureString(((int)VizualStruct.diagramm.CoordRegion.Width).ToString(), shrift);
            BottomOffset = (int)Xmax.Height + 5;


            CreateDataPixelRegion();

            CalcMkoef();
            Matrica = new Matrix();

            Matrica.Translate(LeftOffset + 5, (VizualStruct.diagramm.PixelDataRegion.Height / 2));
            // Scale is prepended, so a point (x, y) becomes (x·Xkoef + LeftOffset + 5, y·Ykoef +
            // height/2). Example: (10, −3) with Xkoef 2, Ykoef −4, LeftOffset 25 and height 200
            // maps to (50, 112).
            Matrica.Scale(VizualStruct.diagramm.Xkoef, VizualStruct.diagramm.Ykoef);
            
            try
            {
                // A failing transform is ignored and the curve is drawn with whatever transform
                // is already current.
                g.MultiplyTransform(Matrica);
            }
            catch
            {
            }

            // GDI+ DrawLines needs a non-null array of at least two points.
            g.DrawLines(GraphikaPen, Points);
            
           

        }
        public void DrawHorizLineika(RectangleF DrawRectangle)
        {
            // The line is drawn at y equal to the rectangle's Height, which matches its bottom
            // edge only when Top is 0.
            int y = (int)DrawRectangle.Height;
            g.DrawLine(new Pen(Color.Black), new Point((int)DrawRectangle.Left, y),
                new Point((int)DrawRectangle.Right, y));
        }
        public void DrawGroupsOfpackets(Dictionary<int, int> GroupsOfPackets)
        {
            Rectangle[] RectArray = new Rectangle[GroupsOfPackets.Count];

            int height = VizualStruct.diagramm.PixelRegion.Height;
            // Each bar gets an equal share of the width, capped at 100 pixels. Example: 600 pixels
            // and 4 groups give 150, which is cut to 100.
            int width = VizualStruct.diagramm.PixelRegion.Width / GroupsOfPackets.Count;

            int max = GroupsOfPackets.Max(a => a.Value);

            if (width > 100)
            {
                width = 100;
            }

            List<KeyValuePair<int, int>> ListOffGroups = GroupsOfPackets.ToList<KeyValuePair<int,int>>();

            int offs = 10;
            // The 10-pixel inner margin is dropped when a bar is shorter or narrower than 21
            // pixels, so the margins cannot consume the bar.
            if (height < 2 * offs + 1 || width < 2 * offs + 1)
            {
                offs = 0;
            }
            for (int i = 0; i < ListOffGroups.Count; i++)
            {
                double dkoef;
                // Bars are scaled against the largest count. Example: max 40, value 10 and height
                // 200 give dkoef 0.25, a top at y 150 and a height of 50. If max is 0, 0/0.0
                // yields NaN instead of throwing, and the next step replaces it with 0.
                dkoef = ListOffGroups[i].Value / (double)max;
                if (max == 0)
                {
                    dkoef = 0;
                }
                // Bars start at x 0 and follow the dictionary's enumeration order.
                RectArray[i] = new Rectangle(
                    new Point(i * width, (int)(height * (1-dkoef))),
                    new Size(width,(int)(height * dkoef)));
                DrawStolbik(RectArray[i], ListOffGroups[i].Key, ListOffGroups[i].Value, offs);
            }
            
        }
        /// <summary>
        /// Fill brush for the diagram bars.
        /// </summary>
        public SolidBrush sb = new SolidBrush(Color.RoyalBlue);
        public double TeorDelay = 0.00025;
        public void DrawStolbik(Rectangle Drawrectangle, int StartRange, int PacketsCount, int offset)
        {{
                int LineikaRest = 5;
            if(Drawrectangle.Height <5)
            {
                LineikaRest = 0;
            }

            
		
		// The bar is pushed down by a 5-pixel gap plus the margin and inset horizontally by the
		// margin. Example: (100,150,100,50) with offset 10 becomes (110,165,80,35).
		int Y = LineikaRest+ offset;
            Rectangle StolbikRectangle = new Rectangle(
                new Point(Drawrectangle.X+offset,Drawrectangle.Y + Y),
                    new Size(Drawrectangle.Width-2*offset,Drawrectangle.Height-Y));

            g.FillRectangle(sb, StolbikRectangle);//Рисуем столбик

            g.DrawString(
                PacketsCount.ToString(), shrift, TextBrush,
                new PointF(StolbikRectangle.Location.X,
                    StolbikRectangle.Location.Y - (2+offset)));

            // The tick and the group-key label hang 5 pixels below the graph field
            // GlobalData.UpRect, not below the bar.
            int DeltaX = GlobalData.UpRect.Bottom;

            Point p1 = new Point(
                StolbikRectangle.Location.X,
                DeltaX);

            Point p2 = new Point(
                StolbikRectangle.Location.X,
                DeltaX + 5);

            g.DrawLine(LinePen, p1, p2);

            g.DrawString(StartRange.ToString(), shrift, TextBrush, p2);
        }
        }
        #endregion
    }


}

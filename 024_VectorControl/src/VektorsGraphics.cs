/*
 * Draws the vector diagram onto the Graphics of the current paint. The panel is split into left
 * and right background rectangles, and the right one gets concentric filled rings and radial lines
 * with angle labels. Then one arrow is drawn per vector, scaled against the largest vector of its
 * type. DrawSetka must run before DrawVektorValues in each paint, because it sets RectangleCentr
 * and Radius, which the arrows use. Font size and ring margin follow Radius and the track-bar
 * factor MkoefScroll, and the new font is written back into the control's style. It also measures
 * the widest parameter string to size the left area, and saves a bitmap of the panel.
 */
namespace VectorControl
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Numerics;
    using System.Windows.Forms;

    public class VektorsGraphics
    {
        /// <summary>
        /// Replaced by the paint handler at every paint.
        /// </summary>
        public Graphics CurrentGraphics;
        public DbPanel DrawingPanel;
        /// <summary>
        /// Grid radius after the label margin is taken off. It is 0 when the drawing area has no
        /// size.
        /// </summary>
        public float Radius;
        /// <summary>
        /// The control whose style and vector data are read. It is set by DrawSetka and
        /// CalcAddValues.
        /// </summary>
        public VectorControlMain MFlabel;
        /// <summary>
        /// Centre of the right rectangle. The arrows and labels are placed relative to it.
        /// </summary>
        private PointF RectangleCentr;

        public void DrawSetka(VectorControlMain label)
        {
            MFlabel = label;             
            RectangleF VisibleRect = FillRectangleBack();
            DrawInRectSetka(VisibleRect);
        }

        /// <summary>
        /// Each string goes at x TextParamsLeft and y (i + 1) * font size * 1.5. With a 10 pt font
        /// the rows fall at 15, 30, 45 and so on.
        /// </summary>
        public void FillDrawLeftRectangle()
        {
            float Koef = 1.5f;
            if (MFlabel.SomeDate.Parameters != null)
            {
                for (int i = 0; i < MFlabel.SomeDate.Parameters.Count; i++)
                {
                    CurrentGraphics.DrawString(MFlabel.SomeDate.Parameters[i], MFlabel.StyleOfPanel.FontNames,
                                               new SolidBrush(Color.Black),
                                               new PointF(MFlabel.StyleOfPanel.TextParamsLeft,
                                                          (i + 1)*MFlabel.StyleOfPanel.FontNames.Size*Koef));
                }
            }
        }


        /// <summary>
        /// Radius is half the shorter side, so a 200 by 300 rectangle gives 100. A rectangle with
        /// zero or negative width, which happens when LeftPoint passes the panel width, stops here
        /// with Radius 0. DrawStrelka then finds a zero length and draws nothing.
        /// </summary>
        private void DrawInRectSetka(RectangleF rect)
        {
            RectangleCentr = new PointF(rect.Location.X + rect.Width/2, rect.Location.Y + rect.Height/2);
            Radius = Math.Min(rect.Height, rect.Width)/2;
            if (Radius <= 0)
            {
                Radius = 0;
                return;
            }
            // The margin is measured against the unshrunk Radius, then removed. Example: if "180"
            // measures 30 px against Radius 100, the margin is 0.3 and Radius becomes 70.
            Radius *= 1 - CalsOtstupInPercents();
            // OptimizeShrift runs after the margin, so the margin uses the font left by the
            // previous paint.
            OptimizeShrift();
            if (MFlabel.StyleOfPanel.MeridiansVisible)
            {
                DrawRounds(Radius);
            }
            if (MFlabel.StyleOfPanel.LinesVisible)
            {
                DrawLinesAndLabels(Radius, 30);
            }
        }

        /// <summary>
        /// The fraction is the width of "180", in the current font scaled by MkoefScroll, divided
        /// by Radius, capped at 0.3. Example: 24 px against Radius 120 gives 0.2.
        /// </summary>
        private float CalsOtstupInPercents()
        {
            Font SomeFont = new Font(MFlabel.StyleOfPanel.FontNames.FontFamily, MFlabel.StyleOfPanel.FontNames.Size * MFlabel.StyleOfPanel.MkoefScroll, FontStyle.Regular);
            float koeff = String2Pixels("180", SomeFont, CurrentGraphics).Width / Radius;
            if (koeff > 0.3)
            {
                koeff = 0.3f;
            }
            return koeff;
        }

        /// <summary>
        /// Draws lines from 0 up to 330 degrees in steps of AngleShag, which is 12 lines for the 30
        /// passed in. Each line is drawn at +angle but labelled at -angle. The lines are symmetric
        /// about the horizontal axis, so every label still lands on a line. With screen Y pointing
        /// down, the labels then run counterclockwise with 90 above the centre, matching the phase
        /// negation in LoadVektors.
        /// </summary>
        private void DrawLinesAndLabels(float R, float AngleShag)
        {
            GraphicsPath RoundsPath = new GraphicsPath();
            for (float AngleInDegrees = 0; AngleInDegrees < 360; AngleInDegrees += AngleShag)
            {
                Complex PoleR = Complex.FromPolarCoordinates(R, FromGradusToRadian(AngleInDegrees));
                PointF PointWich = new PointF((float)(RectangleCentr.X + PoleR.Real), (float)(RectangleCentr.Y + PoleR.Imaginary));
                CurrentGraphics.DrawLine(MFlabel.StyleOfPanel.LinesPen, RectangleCentr, PointWich);
                if (MFlabel.StyleOfPanel.AnglesLabelsVisible)
                {
                    string AngelName = AngleInDegrees.ToString();
                    SizeF stringSize = String2Pixels(AngelName, MFlabel.StyleOfPanel.FontNames, CurrentGraphics);
                    float textwidthOffset = stringSize.Width / 2;
                    float textheightOffset = stringSize.Height / 2;
                    //Part prorisovki 4isla
                    PoleR = Complex.FromPolarCoordinates(R + MFlabel.StyleOfPanel.FontNames.Size * 1.3, -FromGradusToRadian(AngleInDegrees));
                    CurrentGraphics.DrawString(AngelName, MFlabel.StyleOfPanel.FontNames, MFlabel.StyleOfPanel.LinesPen.Brush,
                        new PointF((float)(RectangleCentr.X + PoleR.Real - textwidthOffset), (float)(RectangleCentr.Y + PoleR.Imaginary) - textheightOffset));
                }
            }
        }

        private SizeF String2Pixels(string stroka, Font Shrift, Graphics g)
        {
            return g.MeasureString(stroka, Shrift);
        }

        /// <summary>
        /// Example: 90 gives about 1.5708.
        /// </summary>
        private float FromGradusToRadian(float gradus)
        {
            return (float)(gradus * Math.PI / 180);
        }

        private float FromRadianToGradus(float radian)
        {
            return (float)(radian * 180 / Math.PI);
        }

        /// <summary>
        /// Fills discs from the largest down, so each smaller disc paints over the middle of the
        /// one before and the colours show as rings. Example: R 100 with 4 meridians gives radii
        /// 100, 75, 50 and 25. BackMeridiansColor needs at least SetkaMeridiansCount entries,
        /// because index i - 1 reaches the last one.
        /// </summary>
        private void DrawRounds(float R)
        {
            float DVR = R / PanelStyle.SetkaStyle.SetkaMeridiansCount;
            for (int i = PanelStyle.SetkaStyle.SetkaMeridiansCount; i > 0; i--)
            {
                R = i * DVR;
                GraphicsPath GP = new GraphicsPath();
                GP.AddEllipse(RectangleCentr.X - R, RectangleCentr.Y - R, 2 * R, 2 * R);
                CurrentGraphics.FillPath(new SolidBrush(this.MFlabel.StyleOfPanel.BackMeridiansColor[i - 1]), GP);
                CurrentGraphics.DrawPath(new Pen(Color.Black, 1), GP);
            }
        }
        
        private void CalcSplitKoef()
        {
            
        }

        /// <summary>
        /// LeftPoint is the panel width times PanelSplitKoef plus TextParamsLeft. Example: width
        /// 433, factor 0.2 and TextParamsLeft 232 give 318.6, which leaves a right rectangle 114.4
        /// wide for the grid.
        /// </summary>
        private RectangleF FillRectangleBack()
        {
            float LeftPoint = (float)(MFlabel.VektorDate.DrawingPanel.Width * MFlabel.StyleOfPanel.PanelSplitKoef + MFlabel.StyleOfPanel.TextParamsLeft);
            float Width = MFlabel.VektorDate.DrawingPanel.Width - LeftPoint;
            RectangleF RightPanel = new RectangleF(new PointF(LeftPoint, 0),
                                new SizeF(Width, MFlabel.VektorDate.DrawingPanel.Height));
            RectangleF LeftPanel = new RectangleF(new PointF(0, 0),
                                                  new SizeF(LeftPoint, MFlabel.VektorDate.DrawingPanel.Height));
            
            CurrentGraphics.FillRectangle(new SolidBrush(MFlabel.StyleOfPanel.RightPanelBackColor), RightPanel);
            CurrentGraphics.FillRectangle(new SolidBrush(MFlabel.StyleOfPanel.LeftPanelBackColor), LeftPanel);
            return RightPanel;
        }

        public void DrawVektorValues(float Rad)
        {
            Rad *= 0.85f;
            for (int i = 0; i < MFlabel.VektorDate.VektorsList.Count; i++)
            {
                if (MFlabel.VektorDate.VektorsList[i].complex.Magnitude > 0.000001)
                {
                    if (MFlabel.VektorDate.VektorsList[i].VektorType == VektorsData.Vektor.type.I)
                    {
                        MFlabel.VektorDate.VektorsList[i].Mkoef = MFlabel.VektorDate.VektorsList[i].complex.Magnitude / MFlabel.VektorDate.MaxI;
                    }
                    if (MFlabel.VektorDate.VektorsList[i].VektorType == VektorsData.Vektor.type.U)
                    {
                        MFlabel.VektorDate.VektorsList[i].Mkoef = MFlabel.VektorDate.VektorsList[i].complex.Magnitude / MFlabel.VektorDate.MaxU;
                    }
                    DrawStrelka(MFlabel.VektorDate.VektorsList[i], Rad);
                }
            }
        }

        /// <summary>
        /// The shaft stops at 89% of the arrow length (a = 0.11), and the filled head spans the
        /// rest up to the tip. A zero tip distance draws nothing. The label uses the full Radius
        /// rather than Rad, so with Mkoef 1 and Radius 100 the tip is at 85 and the label centre at
        /// 92, just beyond it.
        /// </summary>
        private void DrawStrelka(VektorsData.Vektor vektor, float Rad)
        {
            PointF CenterPoint = this.RectangleCentr;
            Complex pole = Complex.FromPolarCoordinates(Rad*vektor.Mkoef, vektor.complex.Phase);
            PointF EndPoint = new PointF((float)pole.Real + CenterPoint.X, (float)pole.Imaginary + CenterPoint.Y);
            float a = 0.11f;
            float call = (float)Math.Sqrt(Math.Pow(CenterPoint.X - EndPoint.X, 2) + Math.Pow(CenterPoint.Y - EndPoint.Y, 2));
            if (call > 0)
            {
                pole = Complex.FromPolarCoordinates(Rad * vektor.Mkoef * (1 - a), vektor.complex.Phase);
                PointF sp3 = new PointF((float) pole.Real + CenterPoint.X, (float) pole.Imaginary + CenterPoint.Y);
                CurrentGraphics.DrawLine(vektor.pen, CenterPoint, sp3);
                DrawNakonechnik(vektor.pen, sp3, EndPoint);
                if (MFlabel.StyleOfPanel.VektorsLabelsVisible)
                {
                    DrawPodpisStrelki(Radius, vektor);
                }
            }
        }

        /// <summary>
        /// Centres the green label on the vector's direction at 0.92 Rad Mkoef, inside a rectangle
        /// of its measured size.
        /// </summary>
        public void DrawPodpisStrelki(float Rad, VektorsData.Vektor vektor)
        {
            Rad *= 0.92f;
            Complex p = Complex.FromPolarCoordinates(Rad * vektor.Mkoef, vektor.complex.Phase);
            SizeF PodpisRaz = String2Pixels(vektor.name , MFlabel.StyleOfPanel.FontNames, CurrentGraphics);
            CurrentGraphics.DrawString(vektor.name, MFlabel.StyleOfPanel.FontNames, 
                                       new SolidBrush(Color.Green),
                                       new RectangleF(new PointF((float)p.Real + RectangleCentr.X - PodpisRaz.Width / 2,
                                                                 (float)p.Imaginary + RectangleCentr.Y - PodpisRaz.Height / 2),
                                                      new SizeF(PodpisRaz.Width, PodpisRaz.Height)));
        }

        /// <summary>
        /// R points from the tip back to the shaft end. The head is a 30-degree pie centred on the
        /// tip, with radius equal to that distance, spanning 15 degrees on each side of R.
        /// Complex.Phase of screen coordinates already runs clockwise with Y down, the same way
        /// GDI+ pie angles run, so it converts directly to degrees.
        /// </summary>
        private void DrawNakonechnik(Pen pen, PointF StartPoint, PointF EndPoint)
        {
            Complex R = new Complex(StartPoint.X - EndPoint.X, StartPoint.Y - EndPoint.Y);
            float PolutelnayaDuga = 15;
            double delta = -PolutelnayaDuga + FromRadianToGradus((float)R.Phase); 
            double sweepangle = 2 *PolutelnayaDuga;
            GraphicsPath GP = CreateRound(EndPoint, (float)R.Magnitude, (float)delta, (float)sweepangle);
            CurrentGraphics.FillPath(pen.Brush, GP);
        }

        /// <summary>
        /// AddPie takes a start angle and a sweep, so the last argument is the wedge width, which
        /// is 30 when called from DrawNakonechnik.
        /// </summary>
        private GraphicsPath CreateRound(PointF c, float r, float startangle, float endangle)
        {
            GraphicsPath GP = new GraphicsPath();
            GP.AddPie(c.X - r, c.Y - r, 2 * r, 2 * r  , startangle, endangle);
            return GP;
        }
        
        /// <summary>
        /// Draws the parameters as FillDrawLeftRectangle does while tracking the widest string.
        /// PanelSplitKoef becomes that width over the panel width, capped at 0.5. Example: 120 px
        /// on a 433 px panel gives about 0.277. A null or empty list gives 0. CurrentGraphics must
        /// already be set by a paint.
        /// </summary>
        public void CalcAddValues(VectorControlMain label)
        {
            MFlabel = label;
            float Koef = 1.5f;
            float TextParamWidth = 0;
            if (MFlabel.SomeDate.Parameters != null)
            {
                for (int i = 0; i < MFlabel.SomeDate.Parameters.Count; i++)
                {
                    TextParamWidth = Math.Max(String2Pixels(MFlabel.SomeDate.Parameters[i], MFlabel.StyleOfPanel.FontNames, CurrentGraphics).Width, TextParamWidth);
                    CurrentGraphics.DrawString(MFlabel.SomeDate.Parameters[i], MFlabel.StyleOfPanel.FontNames,
                       new SolidBrush(Color.Black),
                       new PointF(MFlabel.StyleOfPanel.TextParamsLeft, (i + 1) * MFlabel.StyleOfPanel.FontNames.Size * Koef));
                }
            }
            MFlabel.StyleOfPanel.PanelSplitKoef = TextParamWidth / MFlabel.VektorDate.DrawingPanel.Width;
            if (MFlabel.StyleOfPanel.PanelSplitKoef > 0.5)
            {
                MFlabel.StyleOfPanel.PanelSplitKoef = 0.5f;
            }
        }

        private void OptimizeShrift()
        {
            // Example: Radius 100 and MkoefScroll 1.5 give 10.5. The new font serves this paint's
            // labels and the next paint's margin.
            float new_sz = (float)(Radius * 0.07)*MFlabel.StyleOfPanel.MkoefScroll;
            MFlabel.StyleOfPanel.FontNames = new Font(MFlabel.StyleOfPanel.FontNames.FontFamily, new_sz, MFlabel.StyleOfPanel.FontNames.Style);
        }

        /// <summary>
        /// The bitmap is captured before the dialog opens. The dialog result is not checked, Save
        /// is tried with whatever FileName holds, and any exception is discarded.
        /// </summary>
        public void SaveImage(string path)
        {
            SaveFileDialog Sfd = new SaveFileDialog();
            Sfd.Filter = "BMP images (.bmp)|*.bmp";
            Bitmap SomeImage = CreateImage();
            Sfd.ShowDialog();
            try
            {
                SomeImage.Save(Sfd.FileName, System.Drawing.Imaging.ImageFormat.Bmp);
            }
            catch
            {

            }
        }

        private Bitmap CreateImage()
        {
            PictureBox PB = new PictureBox();
            PB.BackColor = MFlabel.VektorDate.DrawingPanel.BackColor;
            // The bitmap matches the panel's size and takes its resolution from the PictureBox
            // graphics. DrawToBitmap renders the panel with its child controls, including the
            // table and buttons.
            Bitmap mybitmap = new Bitmap(MFlabel.VektorDate.DrawingPanel.Width, MFlabel.VektorDate.DrawingPanel.Height, PB.CreateGraphics());
            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(mybitmap);
            MFlabel.VektorDate.DrawingPanel.DrawToBitmap(mybitmap, MFlabel.VektorDate.DrawingPanel.Bounds);
            return mybitmap;
        }
    }
}

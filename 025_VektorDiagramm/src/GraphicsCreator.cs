using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace VektorDiagramm
{
    /// <summary>
    /// Рисует сетку векторной диаграммы и стрелки векторов на Graphics текущей отрисовки.
    /// Углы в градусах, против часовой стрелки; ось Y экрана направлена вниз, поэтому синус вычитается.
    /// </summary>
    public class GraphicsCreator
    {
        private Graphics G;
        private float Radius;

        public GraphicsCreator(Graphics g)
        {
            this.G = g;
            this.G.SmoothingMode = SmoothingMode.AntiAlias;
        }

        /// <summary>
        /// Фон, большой и малый круги, оси, сетка через 30° и подписи углов.
        /// Радиус большого круга равен 0.9 меньшей половины панели, как у самой длинной стрелки.
        /// </summary>
        public void VektorDiagramm(PointF center, Color roundColor, Color phoneColor, Color setkaColor, Color osColor, bool setkavisible, Color smallRoundPfone, Color bigROunfPhone, Color Angles)
        {
            G.Clear(phoneColor);
            Radius = Math.Min(center.X, center.Y) * 0.9f;
            float r = Radius / 2;

            G.FillEllipse(new SolidBrush(bigROunfPhone), center.X - Radius, center.Y - Radius, 2 * Radius, 2 * Radius);
            G.FillEllipse(new SolidBrush(smallRoundPfone), center.X - r, center.Y - r, 2 * r, 2 * r);

            if (setkavisible)
            {
                Pen setkaPen = new Pen(setkaColor, 1);
                setkaPen.DashStyle = DashStyle.Dot;
                for (int angle = 0; angle < 360; angle += 30)
                {
                    // Оси рисуются отдельно своим цветом
                    if (angle % 90 != 0)
                    {
                        G.DrawLine(setkaPen, center, PointOnRound(center, Radius, angle));
                    }
                }
                G.DrawEllipse(setkaPen, center.X - r, center.Y - r, 2 * r, 2 * r);
            }

            Pen osPen = new Pen(osColor, 1);
            G.DrawLine(osPen, center.X - Radius, center.Y, center.X + Radius, center.Y);
            G.DrawLine(osPen, center.X, center.Y - Radius, center.X, center.Y + Radius);

            G.DrawEllipse(new Pen(roundColor, 1), center.X - Radius, center.Y - Radius, 2 * Radius, 2 * Radius);

            Font font = new Font("Times New Roman", 7, FontStyle.Regular);
            for (int angle = 0; angle < 360; angle += 30)
            {
                string text = angle.ToString();
                SizeF textSize = G.MeasureString(text, font);
                // Подпись за окружностью: отступ по ширине текста слева/справа и по высоте сверху/снизу
                float otstup = (float)(Math.Abs(Math.Cos(angle * Math.PI / 180)) * textSize.Width / 2 + Math.Abs(Math.Sin(angle * Math.PI / 180)) * textSize.Height / 2) + 1;
                PointF p = PointOnRound(center, Radius + otstup, angle);
                G.DrawString(text, font, new SolidBrush(Angles), p.X - textSize.Width / 2, p.Y - textSize.Height / 2);
            }
        }

        /// <summary>
        /// Стрелка из центра длиной length пикселей под углом angle. Подпись стоит рядом с концом стрелки
        /// и её место пишется в LabelRegion; при дистанционных подписях (DistLabels) подпись
        /// рисуется там, куда её перетащили, а конец стрелки соединяется с ней тонкой линией.
        /// </summary>
        public void CreateStrelka(PointF center, float length, float angle, string name, Color color, int width, bool DistLabels, ref RectangleF LabelRegion)
        {
            PointF end = PointOnRound(center, length, angle);
            Pen pen = new Pen(color, width);
            pen.CustomEndCap = new AdjustableArrowCap(4, 6);
            G.DrawLine(pen, center, end);

            Font font = new Font("Times New Roman", 9, FontStyle.Bold);
            SizeF textSize = G.MeasureString(name, font);
            if (!DistLabels || LabelRegion.IsEmpty)
            {
                // Подпись у конца стрелки, чуть в стороне от неё, внутри круга
                PointF p = PointOnRound(center, length * 0.85f, angle + 8);
                LabelRegion = new RectangleF(p.X - textSize.Width / 2, p.Y - textSize.Height / 2, textSize.Width, textSize.Height);
            }
            else
            {
                G.DrawLine(new Pen(color, 1) { DashStyle = DashStyle.Dash }, end, new PointF(LabelRegion.X + LabelRegion.Width / 2, LabelRegion.Y + LabelRegion.Height / 2));
            }
            G.DrawString(name, font, new SolidBrush(color), LabelRegion.Location);
        }

        /// <summary>
        /// Стрелка линейного напряжения между вершинами треугольника: из start в end
        /// (Uab направлен от конца Ub к концу Ua). Подпись рисует вызывающий.
        /// </summary>
        public void CreateComplexStrelka(PointF start, PointF end, string name)
        {
            Pen pen = new Pen(Color.RoyalBlue, 2);
            pen.CustomEndCap = new AdjustableArrowCap(4, 6);
            G.DrawLine(pen, start, end);
        }

        private PointF PointOnRound(PointF center, float R, float angle)
        {
            return new PointF(center.X + (float)(R * Math.Cos(angle * Math.PI / 180)), center.Y - (float)(R * Math.Sin(angle * Math.PI / 180)));
        }
    }
}

using System.Drawing;


namespace VectorControl
{
    /// <summary>
    /// Класс, отвечающий за логику отобрадажения ползунка
    /// </summary>
    class ScrollBarStructure
    {
        /// <summary>
        /// CurrentGraphics and DrawPanel must be set before DrawScrollBar is called.
        /// </summary>
        public static Graphics CurrentGraphics = null; // указываем объект, работающий с графикой

        public static Rectangle location = new Rectangle(); // указывает позицию бегунка
        public static DbPanel DrawPanel = null; // панель, на которой все рисуется
        public static int MaxValue = 10; // Максимальное значение полоски прокрутки
        public static int CurrentValue = 1; // Текущее значение 
        public static int MinValue = 1; // Минимальное значение полоски прокрутки
        /// <summary>
        /// Цвет полоски прокрутки (не ползунка, на котором написанна единица)
        /// </summary>
        public static Color FirstColor = Color.LightBlue; 
        /// <summary>
        /// Цвет разделяющих полос
        /// </summary>
        public static Color LinesColor = Color.Black; 
        /// <summary>
        /// Цвет ползунка, показывающего текущее значение фазы
        /// </summary>
        public static Color PolzunokColor = Color.CornflowerBlue;

        /// <summary>
        /// определяет тип : вертикальный или горизонтальный
        /// </summary>
        public enum Type
        {
            /// <summary>
            /// вертикальный тип
            /// </summary>
            vertikal,
            /// <summary>
            /// горизонтальный тип
            /// </summary>
            horizont
        };



        /// <summary>
        /// Отрисовка скроллбара
        /// </summary>
        public static void DrawScrollBar()
        {
            ScrollRecalcLocation();
            CurrentGraphics.FillRectangle(new SolidBrush(FirstColor), location);
            CurrentGraphics.DrawRectangle(new Pen(Color.Blue, 1), location);
            // Height of one division: a 50-pixel bar with MaxValue 10 gives 5 pixels per division.
            float mDobavka = location.Height / (float)MaxValue;
            // Draws MaxValue − MinValue separators, which splits the bar into MaxValue cells when
            // MinValue is 1.
            for (int i = MinValue; i < MaxValue; i++)
            {
                PointF FirstPT = new PointF(location.X, (location.Y + i * mDobavka));
                PointF ScndPT = new PointF(location.Right, (location.Y + i * mDobavka));
                CurrentGraphics.DrawLine(new Pen(LinesColor, 1), FirstPT, ScndPT);
            }
            // CurrentValue is 1-based: value 3 puts the thumb in the third cell, inset 2 pixels at
            // the sides and 1 at the top and bottom.
            RectangleF polz = new RectangleF(new PointF(location.X + 2, (location.Y + (CurrentValue - 1) * mDobavka )+ 1),
                new SizeF(location.Width - 4, (float)(mDobavka - 2))); 

            CurrentGraphics.FillRectangle(new SolidBrush(PolzunokColor), polz);
        }

        /// <summary>
        /// пересчитывает местоположение позунка
        /// </summary>
        public static void ScrollRecalcLocation()
        {
            // Recomputed on every draw so the bar follows panel resizing. Example: a 630×300 panel
            // at (0,0) gives x 588, y 240 and a size of 30×50.
            location = new Rectangle(new Point(DrawPanel.Right - DrawPanel.Width / 15, DrawPanel.Bottom - DrawPanel.Height / 5), 
                new Size(DrawPanel.Width / 21, DrawPanel.Height / 6));
        }

        /// <summary>
        /// Ставит делителию на текущее значение по координатам мыши в объекте скроллбар и возвращает значение деления получившегося скроллбара
        /// </summary>
        /// <param name="EnterPoint">координаты курсора мыши</param>
        /// <returns>возращает -1, если это неправильные координаты</returns>
        public static int FindAddedIndex(Point EnterPoint)
        {
            // Uses the location from the last draw and returns a 0-based cell: a point 23 pixels
            // below the top with 5-pixel cells gives 4.
            float mDobavka = location.Height / (float)MaxValue;
            if (location.IntersectsWith(new Rectangle(EnterPoint,new Size(1,1))))
            {
                return (int)((EnterPoint.Y - location.Y) / mDobavka);
            }
            return -1;
        }
    }
}

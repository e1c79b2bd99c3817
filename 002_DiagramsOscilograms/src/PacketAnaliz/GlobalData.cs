using System.Collections.Generic;
using DiagramsOscilograms.WPF_INTERFACE;
using System.Drawing;
using VectorControl;
namespace DiagramsOscilograms.PacketAnaliz
{
    /// <summary>
    /// Shared static state read by PacketGraphics during drawing; every view in the process sees
    /// the same values.
    /// </summary>
    public class  GlobalData
    {
        /// <summary>
        /// Chooses between the signal curve and the bar chart of packet groups in DrawData.
        /// </summary>
        public enum DrawType { Graphik, Diagramm };
        public static PacketGraphics pg = null;

        /// <summary>
        /// Maps each group's range start to its packet count; an empty dictionary suppresses the
        /// bar chart.
        /// </summary>
        public static Dictionary<int, int> GroupsOfPackets = new Dictionary<int, int>();


        /// <summary>
        /// Read on every DrawData call, so changing it takes effect on the next repaint.
        /// </summary>
        public static DrawType dtype = DrawType.Graphik;

        /// <summary>
        /// Static, so only one panel at a time can be the drawing target.
        /// </summary>
        public static DbPanel panel;

        public static int RangeOnePacket = 10;

        /// <summary>
        /// Кол-во столбиков диаграммы
        /// </summary>
        public static int GriupsCount = 1;

        /// <summary>
        /// Смешение точки регистрации в пакетах для теоретического сигнала
        /// </summary>
        public static float TeorOffset = 0;

    /// <summary>
    /// Поле вывода графика
    /// </summary>
        public static Rectangle UpRect = new Rectangle();

        /// <summary>
        /// Поле вывода списка
        /// </summary>
        public static Rectangle DownRect = new Rectangle();

        /// <summary>
        /// Доля верхнего экрана
        /// </summary>
        public static double UpPart = 3.00 / 4.00;

        /// <summary>
        /// Шаг ячеек по оси х
        /// </summary>
        public static int StepByX = 1;

        /// <summary>
        /// Шаг ячеек по оси y
        /// </summary>
        public static int StepByY = 1;

        /// <summary>
        /// Количество делений на диаграмме
        /// </summary>
        public static int DiagsCount = 10;

        /// <summary>
        /// Координаты прямоугольника ползунка в координатах сигнала
        /// </summary>
        public static Rectangle ScrollCoordRectangle = new Rectangle();

        /// <summary>
        /// Координаты прямоугольника ползунка в координатах формы
        /// </summary>
        public static Rectangle ScrollPixelRectangle = new Rectangle();
        
    }
}

using System.Drawing;

namespace DiagramsOscilograms.Properties
{
    /// <summary>
    /// Картинки кнопок панели инструментов (пустые заготовки).
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// Every getter calls this, so each access builds a new transparent bitmap that the caller
        /// owns and should dispose.
        /// </summary>
        private static Bitmap Blank(int width, int height)
        {
            return new Bitmap(width, height);
        }

        /// <summary>
        /// These seven images are 22 by 15. The ones from сетка down are 16 by 16.
        /// </summary>
        internal static Bitmap u_d { get { return Blank(22, 15); } }
        internal static Bitmap d_u { get { return Blank(22, 15); } }
        internal static Bitmap r_l { get { return Blank(22, 15); } }
        internal static Bitmap l_r { get { return Blank(22, 15); } }
        internal static Bitmap ravno { get { return Blank(22, 15); } }
        internal static Bitmap ravnoy_22_15 { get { return Blank(22, 15); } }
        internal static Bitmap ravnox_22_15 { get { return Blank(22, 15); } }
        internal static Bitmap сетка { get { return Blank(16, 16); } }
        internal static Bitmap точки1 { get { return Blank(16, 16); } }
        internal static Bitmap разнос { get { return Blank(16, 16); } }
        internal static Bitmap спектр { get { return Blank(16, 16); } }
        internal static Bitmap вектор2 { get { return Blank(16, 16); } }
        internal static Bitmap принтер { get { return Blank(16, 16); } }
        internal static Bitmap xxmarker { get { return Blank(16, 16); } }
        internal static Bitmap yymarker { get { return Blank(16, 16); } }
    }
}

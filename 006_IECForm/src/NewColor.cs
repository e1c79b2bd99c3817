using System.Security.Cryptography;
using System.Drawing;

namespace IECForm
{
    /// <summary>
    /// Получение новых цветов 
    /// </summary>
    public static class NewColor
    {
        //крашиваем в цвет + inc по каждому параметру r,g,b, но не превышая 255
        static int ValBetween0_255(int nVal, int inc = 30)
        {
            // Clamps only above; a negative inc can yield values below 0.
            return ((nVal + inc) > 255) ? 255 : nVal + inc;
        }

        public static Color GetColor(Color baseCol, int inc = 30)
        {
            // Alpha is kept. Example: (200, 240, 10) with inc 30 becomes (230, 255, 40).
            return Color.FromArgb(baseCol.A, ValBetween0_255(baseCol.R, inc), ValBetween0_255(baseCol.G, inc), ValBetween0_255(baseCol.B, inc));
        }
    }
}

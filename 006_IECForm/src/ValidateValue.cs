using System.Windows.Forms;

namespace IECForm
{
    public static class ValidateValue
    {
        /// <summary>
        /// Корректировка значения по границам диапазона NumericUpDown
        /// </summary>
        /// <param name="dVal"></param>
        /// <param name="numUpDown"></param>
        /// <returns></returns>
        public static decimal GetNumUpDownCorVal(decimal dVal, NumericUpDown numUpDown)
        {
            // Values below Minimum become Minimum and values above Maximum become Maximum, so the
            // result can be assigned to Value without an ArgumentOutOfRangeException.
            if (dVal < numUpDown.Minimum)
                return numUpDown.Minimum;
            else return dVal > numUpDown.Maximum ? numUpDown.Maximum : dVal;
        }
    }
}

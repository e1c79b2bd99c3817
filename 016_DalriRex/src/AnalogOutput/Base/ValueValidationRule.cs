/*
 * Validates a bound double against an inclusive Min–Max range, returning a result whose message
 * states the rejected value and bounds.
 */
using System.Globalization;
using System.Windows.Controls;

namespace DalriRex.AnalogOutput.Base
{
    public class ValueValidationRule : ValidationRule
    {
        #region Поля и свойства

        /// <summary>
        /// Defaults allow zero up to double.MaxValue, so negative values fail unless Min is
        /// lowered.
        /// </summary>
        private double min = 0;
        public double Min { get { return min; } set { min = value; } }
        private double max = double.MaxValue;
        public double Max { get { return max; } set { max = value; } }

        #endregion Поля и свойства

        public override ValidationResult Validate(object value, CultureInfo ci)
        {
            double val = 0.0;
            try
            {
                // The unboxing cast succeeds only for a boxed double; strings, ints or null go to
                // the catch and return the first error.
                val = (double)value;
            }
            catch
            {
                return new ValidationResult(false, "Недопустимые символы.");
            }
            
            // Bounds are inclusive: with Min 0 and Max 10, 10 passes but 12.5 fails.
            if (val < Min || val > Max)
            {
                return new ValidationResult(false, string.Format("Значение {0} не входит в диапазон [{1}:{2}]", val, Min, Max));
            }
            else
            {
                return new ValidationResult(true, null);
            }
        }
    }
}

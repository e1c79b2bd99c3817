/*
 * Static numeric helpers: converting between degrees and radians, wrapping an angle into one
 * period, greatest common divisor and least common multiple, and scaling a double to an integer
 * with the fewest decimal places that keep it exact.
 */
using System;

namespace Sequencer.Core
{
    public static class Account
    {
        public static Double GtoR(Double angle)
        {
            return angle * Math.PI / 180.0;
        }
        public static Double RtoG(Double angle)
        {
            return angle * 180.0 / Math.PI;
        }
        public static Double NormAngle(Double angle)
        {
            // The % operator keeps the sign of the dividend, so a negative angle leaves a negative
            // remainder. Adding one period of Constants.cst2PI moves it into [0, cst2PI); with a
            // period of 2π, -π/2 becomes 3π/2.
            angle = angle % Constants.cst2PI;
            return (angle < 0) ? (angle + Constants.cst2PI) : angle;
        }

        #region НОД, НОК
        /// <summary>
        /// Нахождение максимального общего делителя.
        /// </summary>
        public static Int32 GCD(Int32 a, Int32 b)
        {
            if (b == 0)
                return a;
            return GCD(b, a % b);
        }

        /// <summary>
        /// Нахождение максимального общего делителя массива int.
        /// </summary>
        public static Int32 GCD(Int32[] numbers)
        {
            // Expects at least one element, and folds the running GCD left to right over the
            // array.
            Int32 res = numbers[0];
            for (int i = 1; i < numbers.Length; i++)
                res = GCD(res, numbers[i]);
            return res;
        }

        /// <summary>
        /// Нахождение минимального общего кратного.
        /// </summary>
        public static Int32 LCM(Int32 a, Int32 b)
        {
            try
            {
                // If a and b are both 0, GCD returns 0, the division throws and the catch returns
                // 0.
                return a * b / GCD(a, b);
            }
            catch
            {
                return 0;
            }
        }
        #endregion НОД, НОК

        /// <summary>
        /// Приведение double в int
        /// </summary>
        public static Int32 IntFromDouble(Double d, ref Int32 decimals)
        {
            Int32 val = Convert.ToInt32(Math.Round(d * Math.Pow(10, decimals)));
            // Drops trailing zeros from the scaled value. For d = 1.5 and decimals = 3, val is
            // 1500; 1500 % 1000 ≠ 0 but 1500 % 100 = 0, so decimals falls by 2 to 1 and 15 is
            // returned. The reduced decimals goes back to the caller through ref.
            for (int i = decimals; i > 0; i--)
            {
                if (val % (Int32)(Math.Pow(10, i)) == 0)
                {
                    decimals -= i;
                    break;
                }
            }
            return Convert.ToInt32(Math.Round(d * Math.Pow(10, decimals)));
        }
    }
}

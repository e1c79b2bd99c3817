using System;
using RetBase.Tools;

namespace DalriRex.AnalogOutput.Base
{
    public static class DoubleExtensions
    {
        /// <summary>
        /// Значение равно нулю с точностью GlobalConstants.epsilon
        /// </summary>
        public static bool IsZero(this double value)
        {
            return Math.Abs(value) < GlobalConstants.epsilon;
        }
    }
}

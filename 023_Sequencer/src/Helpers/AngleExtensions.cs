using System;

namespace Sequencer.Helpers
{
    /// <summary>
    /// Перевод углов: градусы в радианы (GtoR) и радианы в градусы (RtoG).
    /// </summary>
    public static class AngleExtensions
    {
        public static double GtoR(this double angle)
        {
            return Core.Account.GtoR(angle);
        }
        public static double RtoG(this double angle)
        {
            return Core.Account.RtoG(angle);
        }
    }
}

/*
 * Converts between degrees and radians and wraps radian angles using Constants.cst2PI.
 */
using System;

namespace QuaneDor.Sequencer.Core
{
    public static class Account
    {
        #region Методы

        public static Double GtoR(Double angle)
        {
            return angle*System.Math.PI/180.0;
        }

        public static Double RtoG(Double angle)
        {
            return angle*180.0/System.Math.PI;
        }

        /// <summary>
        /// Reduces only when |angle| exceeds cst2PI, so exactly cst2PI comes back unchanged; a
        /// negative result gets cst2PI added, e.g. -cst2PI/4 becomes 3·cst2PI/4.
        /// </summary>
        public static Double NormAngle(Double angle)
        {
            if (System.Math.Abs(angle) > Constants.cst2PI)
                angle %= Constants.cst2PI;

            return (angle < 0) ? angle + Constants.cst2PI : angle;
        }

        #endregion
    }
}

using System;
using System.Numerics;
using Sequencer.Model;

namespace Sequencer.Core
{
    /// <summary>
    /// Расчёт сопротивления петли КЗ по напряжению и току и обратно. Тип аварии - emFaultType:
    /// однофазные (AN, BN, CN) учитывают коэффициент компенсации земли, двухфазные (AB, BC, CA и
    /// ABN, BCN, CAN) - удвоенное сопротивление петли, трёхфазная (ABC) - сопротивление фазы.
    /// </summary>
    public static class AccountZ
    {
        /// <summary>
        /// Коэффициент компенсации нулевой последовательности k0 по параметрам дистанционной защиты.
        /// </summary>
        private static Complex GroundFactor(DistanceParameters dst)
        {
            if (ReferenceEquals(dst, null) || dst.DGF == null) return Complex.Zero;
            switch ((emGroundingFactorType)dst.DGF.Type)
            {
                case emGroundingFactorType.Kl:
                    return dst.DGF.Kl;
                case emGroundingFactorType.ReRlXeXl:
                    {
                        // RE/RL и XE/XL раздельно для активной и реактивной частей линии.
                        Complex line = dst.Line;
                        if (line.Magnitude < 1e-12) return Complex.Zero;
                        Complex ze = new Complex(line.Real * dst.DGF.ReRlXeXl.Real, line.Imaginary * dst.DGF.ReRlXeXl.Imaginary);
                        return ze / line;
                    }
                case emGroundingFactorType.Z0Z1:
                    return (dst.DGF.Z0Z1 - Complex.One) / 3.0;
                default:
                    return Complex.Zero;
            }
        }

        /// <summary>
        /// Множитель петли: U = Z * I * LoopFactor.
        /// </summary>
        private static Complex LoopFactor(int faultType, DistanceParameters dst)
        {
            switch ((emFaultType)faultType)
            {
                case emFaultType.AN:
                case emFaultType.BN:
                case emFaultType.CN:
                    return Complex.One + GroundFactor(dst);
                case emFaultType.ABC:
                    return Complex.One;
                default:
                    return new Complex(2, 0);
            }
        }

        public static Complex CalcZFromUI(int faultType, Complex u, Complex i, DistanceParameters dst)
        {
            Complex k = i * LoopFactor(faultType, dst);
            if (k.Magnitude < 1e-12) return new Complex(1e6, 0);
            return u / k;
        }

        public static Complex CalcUFromZ(int faultType, Complex z, double i, DistanceParameters dst)
        {
            return z * i * LoopFactor(faultType, dst);
        }

        public static Complex CalcIFromZ(int faultType, Complex z, Complex u, DistanceParameters dst)
        {
            Complex k = z * LoopFactor(faultType, dst);
            if (k.Magnitude < 1e-12) return Complex.Zero;
            return u / k;
        }
    }
}

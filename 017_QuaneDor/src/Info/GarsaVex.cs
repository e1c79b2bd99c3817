/*
 * Converts three-phase complex phasors between phase quantities and symmetrical components:
 * positive sequence 1, negative sequence 2 and zero sequence 0, alongside phases A, B, C and the
 * residual 0. It also converts between line-to-line and phase values. Every method is static and
 * takes Complex values, and the rotations all read the static operator a and its square. The
 * phase-to-symmetrical methods take boxed optional arguments so that a missing phase can be
 * rebuilt from the residual before the sum is formed. The voltage and current helpers set one
 * value's angle 90 degrees away from another's.
 */
using System;
using System.Numerics;

namespace QuaneDor.Info
{
    public class GarsaVex
    {
        #region Static

        /// <summary>
        /// Unit rotation by 120 degrees (2π/3 radians). Up to rounding, a cubed is 1 and 1 + a + a2
        /// is zero, and the conversions below rely on these identities.
        /// </summary>
        public static Complex a = Complex.Exp(Complex.ImaginaryOne * (2 * Math.PI / 3));
        /// <summary>
        /// Rotation by 240 degrees, which is also the conjugate of a, so swapping a and a2 turns
        /// the positive-sequence formula into the negative-sequence one.
        /// </summary>
        public static Complex a2 = Complex.Pow(a, 2); //a2 or a^2

        #endregion

        #region Static methods

        /// <summary>
        /// Builds a balanced positive-sequence set from phase A alone: B lags A by 120 degrees (a2)
        /// and C leads it by 120 degrees (a), so the residual is zero. It always returns true.
        /// Example: inValue 1 gives A 1, B a2, C a.
        /// </summary>
        public static bool ConvertToABC(Complex inValue, out Complex phaseA, out Complex phaseB, out Complex phaseC, out Complex phase0)
        {
            phaseA = inValue;
            phaseB = a2 * inValue;
            phaseC = a * inValue;

            phase0 = Complex.Zero;

            return true;
        }

        /// <summary>
        /// Inverse transform for phase A, where both rotations are unity; any omitted component
        /// defaults to zero.
        /// </summary>
        public static Complex PhaseAFromSymmetrical(Complex complex1 = new Complex(), Complex complex2 = new Complex(), Complex complex0 = new Complex())
        {
            return complex1 + complex2 + complex0;
        }
        /// <summary>
        /// Phase B rotates the positive sequence by a2 and the negative sequence by a, the opposite
        /// of phase C.
        /// </summary>
        public static Complex PhaseBFromSymmetrical(Complex complex1 = new Complex(), Complex complex2 = new Complex(), Complex complex0 = new Complex())
        {
            return a2*complex1 + a*complex2 + complex0;
        }
        public static Complex PhaseCFromSymmetrical(Complex complex1 = new Complex(), Complex complex2 = new Complex(), Complex complex0 = new Complex())
        {
            return a * complex1 + a2 * complex2 + complex0;
        }
        /// <summary>
        /// Residual A + B + C: the positive and negative terms cancel because 1 + a + a2 = 0,
        /// leaving three times the zero sequence.
        /// </summary>
        public static Complex Phase0FromSymmetrical(Complex complex1 = new Complex(), Complex complex2 = new Complex(), Complex complex0 = new Complex())
        {
            return 3*complex0;
        }
        /// <summary>
        /// Runs all four inverse transforms on the same three components and always returns true,
        /// so callers get results only through the out parameters.
        /// </summary>
        public static bool ConvertFromSymmetrical(Complex complex1, Complex complex2, Complex complex0, out Complex phaseA, out Complex phaseB, out Complex phaseC, out Complex phase0)
        {
            phaseA = PhaseAFromSymmetrical(complex1, complex2, complex0);
            phaseB = PhaseBFromSymmetrical(complex1, complex2, complex0);
            phaseC = PhaseCFromSymmetrical(complex1, complex2, complex0);
            phase0 = Phase0FromSymmetrical(complex1, complex2, complex0);

            return true;
        }

        /// <summary>
        /// Positive sequence (A + aB + a2C)/3. An argument is used only when it holds a boxed
        /// Complex; null or any other type leaves it at zero and, for a phase, marks that phase
        /// missing. Example: A 1, B a2, C a gives (1 + 1 + 1)/3 = 1.
        /// </summary>
        public static Complex FromPhaseToSymmetrical1(object PhaseA=null, object PhaseB=null, object PhaseC=null, object Phase0=null)
        {
            bool ina = false;
            bool inb = false;
            bool inc = false;

            Complex phaseA = Complex.Zero;
            Complex phaseB = Complex.Zero;
            Complex phaseC = Complex.Zero;
            Complex phase0 = Complex.Zero;

            if((PhaseA!=null)&&(PhaseA is Complex))
            {
                phaseA = (Complex)PhaseA;
                ina = true;
            }
            if ((PhaseB != null) && (PhaseB is Complex))
            {
                phaseB = (Complex)PhaseB;
                inb = true;
            }
            if ((PhaseC != null) && (PhaseC is Complex))
            {
                phaseC = (Complex)PhaseC;
                inc = true;
            }
            if ((Phase0 != null) && (Phase0 is Complex))
            {
                phase0 = (Complex)Phase0;
            }

            // A missing phase is rebuilt from phase0 = A + B + C, where phase0 is zero unless it
            // is passed in. The checks run A, B, C in order, and later checks see earlier rebuilt
            // values: with A and B both missing, A becomes phase0 - C and B then comes out as
            // zero.
            if(!ina)
            {
                phaseA = (phase0) - (phaseB) - (phaseC);
            }
            if (!inb)
            {
                phaseB = (phase0) - (phaseA) - (phaseC);
            }
            if (!inc)
            {
                phaseC = (phase0) - (phaseA) - (phaseB);
            }

            return ((phaseA) + a*(phaseB) + a2*(phaseC))/3;
        }
        /// <summary>
        /// Negative sequence, with the same input handling as FromPhaseToSymmetrical1 but with a
        /// and a2 swapped. A balanced positive set 1, a2, a gives (1 + a + a2)/3 = 0.
        /// </summary>
        public static Complex FromPhaseToSymmetrical2(object PhaseA = null, object PhaseB = null, object PhaseC = null, object Phase0 = null)
        {
            bool ina = false;
            bool inb = false;
            bool inc = false;

            Complex phaseA = Complex.Zero;
            Complex phaseB = Complex.Zero;
            Complex phaseC = Complex.Zero;
            Complex phase0 = Complex.Zero;

            if ((PhaseA != null) && (PhaseA is Complex))
            {
                phaseA = (Complex)PhaseA;
                ina = true;
            }
            if ((PhaseB != null) && (PhaseB is Complex))
            {
                phaseB = (Complex)PhaseB;
                inb = true;
            }
            if ((PhaseC != null) && (PhaseC is Complex))
            {
                phaseC = (Complex)PhaseC;
                inc = true;
            }
            if ((Phase0 != null) && (Phase0 is Complex))
            {
                phase0 = (Complex)Phase0;
            }

            if (!ina)
            {
                phaseA = (phase0) - (phaseB) - (phaseC);
            }
            if (!inb)
            {
                phaseB = (phase0) - (phaseA) - (phaseC);
            }
            if (!inc)
            {
                phaseC = (phase0) - (phaseA) - (phaseB);
            }

            return ((phaseA) + a2 * (phaseB) + a * (phaseC)) / 3;
        }
        /// <summary>
        /// Zero sequence, one third of the residual. If any phase is rebuilt from phase0, the three
        /// phases sum to phase0 exactly, so the result is phase0 / 3.
        /// </summary>
        public static Complex FromPhaseToSymmetrical0(object PhaseA = null, object PhaseB = null, object PhaseC = null, object Phase0 = null)
        {
            bool ina = false;
            bool inb = false;
            bool inc = false;

            Complex phaseA = Complex.Zero;
            Complex phaseB = Complex.Zero;
            Complex phaseC = Complex.Zero;
            Complex phase0 = Complex.Zero;

            if ((PhaseA != null) && (PhaseA is Complex))
            {
                phaseA = (Complex)PhaseA;
                ina = true;
            }
            if ((PhaseB != null) && (PhaseB is Complex))
            {
                phaseB = (Complex)PhaseB;
                inb = true;
            }
            if ((PhaseC != null) && (PhaseC is Complex))
            {
                phaseC = (Complex)PhaseC;
                inc = true;
            }
            if ((Phase0 != null) && (Phase0 is Complex))
            {
                phase0 = (Complex)Phase0;
            }

            if (!ina)
            {
                phaseA = (phase0) - (phaseB) - (phaseC);
            }
            if (!inb)
            {
                phaseB = (phase0) - (phaseA) - (phaseC);
            }
            if (!inc)
            {
                phaseC = (phase0) - (phaseA) - (phaseB);
            }

            return ((phaseA) + (phaseB) + (phaseC)) / 3;
        }

        //Voltage
        public static Complex FromLineToPhaseStart_Voltage(Complex inValue = new Complex(), Complex Phase = new Complex(), bool LineIsBasePhase = true)
        {
            // With ret from FromLineToPhaseNoSC_Voltage, start minus end equals inValue and start
            // plus end equals -ret. Example: inValue 2, Phase magnitude 1 and base true give ret
            // j, start 1 - j/2 and end -1 - j/2.
            Complex ret = FromLineToPhaseNoSC_Voltage(inValue,Phase,LineIsBasePhase);
            return -ret / 2 + (inValue/2);
            
        }
        public static Complex FromLineToPhaseEnd_Voltage(Complex inValue = new Complex(), Complex Phase = new Complex(), bool LineIsBasePhase = true)
        {
            Complex ret = FromLineToPhaseNoSC_Voltage(inValue, Phase, LineIsBasePhase);
            return -ret / 2 - (inValue / 2);
        }
        /// <summary>
        /// When LineIsBasePhase is true, keeps Phase's magnitude but sets its angle 90 degrees
        /// ahead of inValue; otherwise returns Phase as given.
        /// </summary>
        public static Complex FromLineToPhaseNoSC_Voltage(Complex inValue = new Complex(), Complex Phase = new Complex(), bool LineIsBasePhase = true)
        {
            if (LineIsBasePhase)
            {
                Phase = Complex.FromPolarCoordinates(Phase.Magnitude, inValue.Phase + (Math.PI / 2));
            }
            return Phase;
        }
        /// <summary>
        /// Works from the other side of the rotation above: when the phase value is the reference,
        /// inValue keeps its magnitude and takes an angle 90 degrees behind Phase, so the same
        /// 90-degree relation holds either way.
        /// </summary>
        public static Complex FromLineCorrectLine_Voltage(Complex inValue = new Complex(), Complex Phase = new Complex(), bool LineIsBasePhase = true)
        {
            if (!LineIsBasePhase)
            {
                inValue = Complex.FromPolarCoordinates(inValue.Magnitude, Phase.Phase - (Math.PI / 2));
            }
            return inValue;
        }

        //Current
        public static Complex FromLineToPhaseStart_Current(Complex inValue = new Complex())
        {
            // The start side passes the current through and the end side negates it, so the two
            // sides carry equal and opposite values.
            return inValue;
        }
        public static Complex FromLineToPhaseEnd_Current(Complex inValue = new Complex())
        {
            return -inValue;
        }
        public static Complex FromLineToPhaseNoSC_Current(Complex inValue = new Complex(), Complex Phase = new Complex())
        {
            // Unlike the voltage version, rotates with no flag: the result has Phase's magnitude
            // at inValue's angle plus 90 degrees.
            return Complex.FromPolarCoordinates(Phase.Magnitude, inValue.Phase + (Math.PI / 2));
        }
        public static Complex FromLineCorrectLine_Current(Complex inValue = new Complex(), Complex Phase = new Complex())
        {
            // With no flag, gives inValue's magnitude at Phase's angle minus 90 degrees.
            return Complex.FromPolarCoordinates(inValue.Magnitude, Phase.Phase - (Math.PI / 2));
        }

        /// <summary>
        /// Line-to-line differences of phase values; each uses two of the three phases, and AB + BC
        /// + CA is always zero.
        /// </summary>
        public static Complex FromLinePhaseToLineAB(Complex inValuePhaseA = new Complex(), Complex inValuePhaseB = new Complex(), Complex inValuePhaseC = new Complex())
        {
            return inValuePhaseA - inValuePhaseB;
        }
        public static Complex FromLinePhaseToLineBC(Complex inValuePhaseA = new Complex(), Complex inValuePhaseB = new Complex(), Complex inValuePhaseC = new Complex())
        {
            return inValuePhaseB - inValuePhaseC;
        }
        public static Complex FromLinePhaseToLineCA(Complex inValuePhaseA = new Complex(), Complex inValuePhaseB = new Complex(), Complex inValuePhaseC = new Complex())
        {
            return inValuePhaseC - inValuePhaseA;
        }

        /// <summary>
        /// AB - CA = 2A - B - C, which equals 3A only when A + B + C is zero, so any zero-sequence
        /// part is lost. Example: A 1, B a2, C a gives AB - CA = 2 - a2 - a = 3, so A = 1.
        /// </summary>
        public static Complex FromLineToPhaseA(Complex inValueAB = new Complex(), Complex inValueBC = new Complex(), Complex inValueCA = new Complex())
        {
            return (inValueAB - inValueCA) / 3;
        }
        /// <summary>
        /// BC - AB = 2B - A - C, the same recovery applied to B.
        /// </summary>
        public static Complex FromLineToPhaseB(Complex inValueAB = new Complex(), Complex inValueBC = new Complex(), Complex inValueCA = new Complex())
        {
            return (inValueBC - inValueAB) / 3;
        }
        public static Complex FromLineToPhaseC(Complex inValueAB = new Complex(), Complex inValueBC = new Complex(), Complex inValueCA = new Complex())
        {
            return (inValueCA - inValueBC) / 3;
        }
        #endregion
    }
    
}

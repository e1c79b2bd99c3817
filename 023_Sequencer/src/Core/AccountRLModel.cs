/*
 * Computes the prefault and fault state of a three-phase network from a Model.RLModel.Settings and
 * turns it into sampled voltage and current waveforms. AccountValues must run first. It builds
 * per-index impedances for the source, the fault-side line, the far side and the fault branch, and
 * solves index 0, 1 and 2 currents and voltages for the chosen FaultType and Model. It combines
 * them into the per-phase phasors UFP and IFP, and derives the offset amplitudes AI and AU and the
 * time constant TAU. GetMgn evaluates one instant from that stored state, and GetSamples steps
 * GetMgn across the window from -TPred to TSC.
 */
namespace Sequencer.Core
{
	public class AccountRLModel
	{

		/// <summary>
		/// AccountValues sets this to Up plus the prefault current times ZS, turned by Wclos except
		/// for fault types 8 and 9.
		/// </summary>
		public System.Numerics.Complex E1 {get; set;}

		/// <summary>
		/// AccountValues sets this to Up minus the prefault current times zl (half of zl for Model
		/// 2 and 3) and times zq; GetE2 and GetMgn turn it by E2DeltaAngle.
		/// </summary>
		public System.Numerics.Complex E2 {get; set;}

		/// <summary>
		/// Angle between E1 and E2, folded into 0 to π; for fault type 8, E2DeltaAngle measures the
		/// swing span from it.
		/// </summary>
		private double AgleE1E2;

		private System.Numerics.Complex ZS;

		/// <summary>
		/// ZS + zl + zq, the whole series path between E1 and E2; dividing E1 - E2 by it gives the
		/// current in GetE2 and GetMgn.
		/// </summary>
		private System.Numerics.Complex Zslq;

		/// <summary>
		/// Offset time constant in seconds; AccountValues always leaves its magnitude above 1E-6,
		/// so -t / TAU in GetMgn has a nonzero divisor.
		/// </summary>
		private double TAU;

		/// <summary>
		/// B1, B2 and B3 are scratch values reused by each step of AccountValues; nothing carries
		/// meaning from one step to the next.
		/// </summary>
		private System.Numerics.Complex B1;

		private System.Numerics.Complex B2;

		private System.Numerics.Complex B3;

		/// <summary>
		/// Written only for fault type 11.
		/// </summary>
		private System.Numerics.Complex E2P;

		private System.Numerics.Complex ZAlpha;

		/// <summary>
		/// IP and UP hold per-index currents and voltages and are reallocated on each AccountValues
		/// call, so any entry a fault type does not write stays zero.
		/// </summary>
		private System.Numerics.Complex[] IP;

		private System.Numerics.Complex[] UP;

		/// <summary>
		/// Per-index weights chosen by FaultType; the switch covers types 0 to 7, so types 8 to 11
		/// leave all three at zero.
		/// </summary>
		private System.Numerics.Complex[] Alpha;

		/// <summary>
		/// Per-phase fault phasors, built from UP and IP for types below 11 or solved directly for
		/// type 11; ConvertFazaFault may reorder them.
		/// </summary>
		public System.Numerics.Complex[] UFP = new System.Numerics.Complex [3];

		public System.Numerics.Complex[] IFP = new System.Numerics.Complex [3];

		/// <summary>
		/// Per-index series sum ZPS + ZPK + ZPQ, used only by fault type 10.
		/// </summary>
		private readonly System.Numerics.Complex[] ZSumM = new System.Numerics.Complex [3];

		/// <summary>
		/// ILD, IKD, ISD and IStrihKD serve Model 2 and 3 only. As readonly arrays they keep their
		/// contents between calls, so an entry a call does not write still holds the earlier
		/// result.
		/// </summary>
		private readonly System.Numerics.Complex[] ILD = new System.Numerics.Complex [3];

		private readonly System.Numerics.Complex[] IKD = new System.Numerics.Complex [3];

		private readonly System.Numerics.Complex[] ISD = new System.Numerics.Complex [3];

		private readonly System.Numerics.Complex[] IStrihKD = new System.Numerics.Complex [3];

		/// <summary>
		/// Filled only when L1 is negative and Model is above 1.
		/// </summary>
		private readonly System.Numerics.Complex[] ZZnam = new System.Numerics.Complex [3];

		/// <summary>
		/// Per-index impedance seen from the fault point: ZPS + ZPK in parallel with ZPQ, plus ZPF
		/// when Model is not 0.
		/// </summary>
		private readonly System.Numerics.Complex[] ZSum = new System.Numerics.Complex [3];

		/// <summary>
		/// ZPS, ZPK, ZPQ and ZPF each hold the same value at indices 1 and 2; index 0 holds that
		/// value scaled by the matching Factor through ComplexMul.
		/// </summary>
		private readonly System.Numerics.Complex[] ZPS = new System.Numerics.Complex [3];

		private readonly System.Numerics.Complex[] ZPK = new System.Numerics.Complex [3];

		private readonly System.Numerics.Complex[] ZPQ = new System.Numerics.Complex [3];

		private readonly System.Numerics.Complex[] ZPF = new System.Numerics.Complex [3];

		/// <summary>
		/// Prefault per-phase phasors; index 0 is UPred or IPred, and indices 1 and 2 are that
		/// value times Constants.a2 and Constants.a.
		/// </summary>
		private readonly System.Numerics.Complex[] UFD = new System.Numerics.Complex [3];

		private readonly System.Numerics.Complex[] IFD = new System.Numerics.Complex [3];

		/// <summary>
		/// AU and AI hold per-phase offset amplitudes at t = 0. AI is Constants.cstSqrt2 times an
		/// offset whose magnitude is at least 1E-6, so it is never zero.
		/// </summary>
		private readonly double[] AU = new double [3];

		private readonly double[] AI = new double [3];

		private readonly Model.RLModel.Settings _settings;

		/// <summary>
		/// Up at angle Wclos; IPred below is Ip at Wclos - Fip.
		/// </summary>
		public System.Numerics.Complex UPred {get; set;}

		public System.Numerics.Complex IPred {get; set;}

		/// <summary>
		/// Only stores the settings; all state stays empty until AccountValues runs.
		/// </summary>
		public AccountRLModel(Model.RLModel.Settings sets)
		{
			_settings = sets;
		}

		/// <summary>
		/// Any y below 1E-6, zero and negative included, gives 1000000. In E2DeltaAngle,
		/// Math.Exp(-ResutlDiv(t, tau)) then becomes 0, so that exponential acts as fully settled.
		/// </summary>
		private double ResutlDiv(double x, double y)
		{
			return (y < 0.000001d) ? 1000000.0d : (x / y);
		}

		/// <summary>
		/// Reorders UFD, IFD, UFP, IFP, AU and AI together so the per-phase results line up with
		/// the selected FaultPhase.
		/// </summary>
		private void ConvertFazaFault()
		{
			double swapValue;
			System.Numerics.Complex swapPhasor;
			// Left rotation: the old entries at places 1, 2 and 0 move to places 0, 1 and 2, so
			// {A, B, C} becomes {B, C, A}.
			if (
				_settings.FtSets.FaultPhase == 2 && 
				(
					_settings.FtSets.FaultType == 2 ||
					_settings.FtSets.FaultType == 6
				) ||
				(_settings.FtSets.FaultPhase == 0 && 
				(
					_settings.FtSets.FaultType == 1 ||
					_settings.FtSets.FaultType == 3 || 
					_settings.FtSets.FaultType == 5 ||
					_settings.FtSets.FaultType == 7
				) || 
				_settings.FtSets.FaultPhase == 2 && _settings.FtSets.FaultType == 10)
			   )
			{
				swapPhasor = UFD[0];
				UFD[0] = UFD[1];
				UFD[1] = UFD[2];
				UFD[2] = swapPhasor;
				swapPhasor = IFD[0];
				IFD[0] = IFD[1];
				IFD[1] = IFD[2];
				IFD[2] = swapPhasor;
				swapPhasor = UFP[0];
				UFP[0] = UFP[1];
				UFP[1] = UFP[2];
				UFP[2] = swapPhasor;
				swapPhasor = IFP[0];
				IFP[0] = IFP[1];
				IFP[1] = IFP[2];
				IFP[2] = swapPhasor;
				swapValue = AU[0];
				AU[0] = AU[1];
				AU[1] = AU[2];
				AU[2] = swapValue;
				swapValue = AI[0];
				AI[0] = AI[1];
				AI[1] = AI[2];
				AI[2] = swapValue;
			}
			// Right rotation, the inverse of the first, so {A, B, C} becomes {C, A, B}. Its
			// conditions share no FaultPhase and FaultType pair with the first block, so at most
			// one rotation runs.
			if (
				_settings.FtSets.FaultPhase == 1 &&
				(
					_settings.FtSets.FaultType == 2 ||
					_settings.FtSets.FaultType == 6
				) ||
				(
					_settings.FtSets.FaultPhase == 2 && 
					(
						_settings.FtSets.FaultType == 1 || 
						_settings.FtSets.FaultType == 3 || 
						_settings.FtSets.FaultType == 5 || 
						_settings.FtSets.FaultType == 7
					) || 
					_settings.FtSets.FaultPhase == 1 && _settings.FtSets.FaultType == 10
				)
			   )
			{
				swapPhasor = UFD[0];
				UFD[0] = UFD[2];
				UFD[2] = UFD[1];
				UFD[1] = swapPhasor;
				swapPhasor = IFD[0];
				IFD[0] = IFD[2];
				IFD[2] = IFD[1];
				IFD[1] = swapPhasor;
				swapPhasor = UFP[0];
				UFP[0] = UFP[2];
				UFP[2] = UFP[1];
				UFP[1] = swapPhasor;
				swapPhasor = IFP[0];
				IFP[0] = IFP[2];
				IFP[2] = IFP[1];
				IFP[1] = swapPhasor;
				swapValue = AU[0];
				AU[0] = AU[2];
				AU[2] = AU[1];
				AU[1] = swapValue;
				swapValue = AI[0];
				AI[0] = AI[2];
				AI[2] = AI[1];
				AI[1] = swapValue;
			}
		}

		/// <summary>
		/// Returns zero instead of dividing when the divisor magnitude is below 1E-6. Otherwise it
		/// divides cp1 times the conjugate of cp2 by the squared magnitude of cp2. For example,
		/// (1+2i)/(1+i) gives x = 2, y = 3 and y2 = 1, so the result is 1.5+0.5i.
		/// </summary>
		private System.Numerics.Complex ComplexDiv(System.Numerics.Complex cp1, System.Numerics.Complex cp2)
		{
			if (cp2.Magnitude < 0.000001d)
			{
				return new System.Numerics.Complex(0.0d, 0.0d);
			}
			double x = cp2.Magnitude *cp2.Magnitude;
			double y = cp1.Real *cp2.Real + cp1.Imaginary *cp2.Imaginary;
			if (x < 1E-50d)
			{
				x = 1E-50d;
				if (cp1.Magnitude > 1E-50d)
				{
					y = 1E+50d;
				}
			}
			double y2 = cp1.Imaginary * cp2.Real - cp1.Real * cp2.Imaginary;
			return new System.Numerics.Complex(y / x, y2 / x);
		}

		/// <summary>
		/// Multiplies the real parts together and the imaginary parts together, not as a complex
		/// product: (2+3i) and (4+5i) give 8+15i. Each impedance Factor is applied this way.
		/// </summary>
		private System.Numerics.Complex ComplexMul(System.Numerics.Complex cp1, System.Numerics.Complex cp2)
		{
			return new System.Numerics.Complex(cp1.Real *cp2.Real, cp1.Imaginary *cp2.Imaginary);
		}

		/// <summary>
		/// Fills all state the sampling methods read, in this order: impedances, ZSum, Alpha, TAU,
		/// prefault phasors, per-index currents, voltages, phase phasors, offsets and finally the
		/// phase rotation. It must be rerun after the settings change.
		/// </summary>
		public void AccountValues()
		{
			double voltageOffsetFactor = 1E-3;
			IP = new System.Numerics.Complex [3] ;
			UP = new System.Numerics.Complex [3] ;
			Alpha = new System.Numerics.Complex [3] ;
			System.Numerics.Complex zSumMParallel;
			// Magnitudes below 0.004 become 0.004, so 0 and small negatives such as -0.001 act as
			// a fault 0.004 percent along the line. Only L1 at or below -0.004 reaches the
			// negative branches.
			double l12 = _settings.FtSets.L1;
			if (System.Math.Abs(l12) < 0.004d)
			{
				l12 = 0.004d;
			}
			// Arc resistance as a purely real value, or zero when the arc is disabled.
			System.Numerics.Complex rdug = _settings.FtSets.IsEnabledRArc ? System.Numerics.Complex.FromPolarCoordinates(_settings.FtSets.RArc, 0.0d) : new System.Numerics.Complex(0.0d, 0.0d);
			ZS = _settings.ZSets.Zs.Z;
			System.Numerics.Complex zl = _settings.ZSets.Zl.Z;
			System.Numerics.Complex zq = _settings.ZSets.Zq.Z;
			Zslq = ZS + zl + zq;
			// Up / Ip at angle Fip; it feeds the TAU of fault type 4 and the currents of type 10.
			System.Numerics.Complex ipset = System.Numerics.Complex.FromPolarCoordinates(_settings.NetSets.Up / _settings.NetSets.Ip, _settings.NetSets.Fip);

			// L1 is a percentage of the line. For example, 30 gives zz = 0.3·zl, and the remainder
			// 0.7·zl goes into zlRest. A negative L1 gives zz = 0.
			System.Numerics.Complex zz = (l12 / 100.0 < 0.0d) ? 
				new System.Numerics.Complex(0.0d, 0.0d) : 
				zl * (System.Numerics.Complex)(double)l12 / (System.Numerics.Complex)100;

			System.Numerics.Complex zzHalf = new System.Numerics.Complex(0.0d, 0.0d);
			System.Numerics.Complex zlRest = zl - zz;
			// zp is nonzero only for Model 0 and is read only by fault type 11; zpf is Zf scaled
			// by L2 percent for Model 1.
			System.Numerics.Complex zp = (_settings.Model == 0) ? _settings.FtSets.Zp : new System.Numerics.Complex(0.0d, 0.0d);
			System.Numerics.Complex zpf = (_settings.Model == 1) ? (_settings.ZSets.Zf.Z * (System.Numerics.Complex)(double)_settings.FtSets.L2 / (System.Numerics.Complex)100) : new System.Numerics.Complex(0.0d, 0.0d);
			UPred = System.Numerics.Complex.FromPolarCoordinates(_settings.NetSets.Up, _settings.FtSets.Wclos);
			IPred = System.Numerics.Complex.FromPolarCoordinates(_settings.NetSets.Ip, _settings.FtSets.Wclos - _settings.NetSets.Fip);
			// Models 2 and 3 halve both line parts and replace zpf by zz·zlRest/zl. With L1 = 30:
			// zz = 0.3zl, zzHalf = 0.15zl, zlRest = 0.35zl and zpf = 0.105zl.
			if (_settings.Model > 1)
			{
				zl = _settings.ZSets.Zl.Z; 
				zzHalf = zz / (System.Numerics.Complex)2;
				zlRest = (zl - zz) / (System.Numerics.Complex)2;
				zpf = ComplexDiv( zz * zlRest, zl);
			}
			if ((l12 / 100.0d < 0.0d) && _settings.Model > 1)
			{
				ZZnam[1] = zl + (System.Numerics.Complex)2 * zq;
				ZZnam[2] = ZZnam[1];
				ZZnam[0] = ComplexMul(_settings.ZSets.Zl.Z, _settings.ZSets.Zl.Factor) + ComplexMul(2.0d * _settings.ZSets.Zq.Z, _settings.ZSets.Zq.Factor);
			}
			System.Numerics.Complex ipset2 = System.Numerics.Complex.FromPolarCoordinates(_settings.NetSets.Ip, -_settings.NetSets.Fip);
			// Prefault voltage at the fault point: Up minus the drop of the prefault current over
			// zz, turned by Wclos.
			System.Numerics.Complex u0Eqv = ((System.Numerics.Complex)(double)_settings.NetSets.Up - zz * ipset2) * System.Numerics.Complex.FromPolarCoordinates(1.0d, _settings.FtSets.Wclos);
			E1 = ((System.Numerics.Complex)(double)_settings.NetSets.Up + ipset2 * ZS);
			// Types 8 and 9 keep E1 and E2 unturned, because GetMgn adds Wclos inside the sine for
			// those types.
			if (_settings.FtSets.FaultType != 8 && _settings.FtSets.FaultType != 9)
			{
				E1 *= System.Numerics.Complex.FromPolarCoordinates(1.0d, _settings.FtSets.Wclos);
			}
			System.Numerics.Complex uLineEnd = (_settings.Model < 2) ?
				((System.Numerics.Complex)(double)_settings.NetSets.Up - ipset2 * zl) :
				((System.Numerics.Complex)(double)_settings.NetSets.Up - ipset2 * zl / (System.Numerics.Complex)2);
			E2 = uLineEnd - ipset2 * zq;
			if (_settings.FtSets.FaultType != 8 && _settings.FtSets.FaultType != 9)
			{
				E2 *= System.Numerics.Complex.FromPolarCoordinates(1.0d, _settings.FtSets.Wclos);
			}
			// The added 2π terms cancel. With an E1 phase of -3.0 and an E2 phase of 3.0, the
			// difference 6.0 exceeds π, so it folds to 2π - 6.0 ≈ 0.283.
			AgleE1E2 = System.Math.Abs(E2.Phase + Constants.cst2PI - (E1.Phase + Constants.cst2PI));
			AgleE1E2 = (AgleE1E2 <= System.Math.PI) ? AgleE1E2 : (Constants.cst2PI - AgleE1E2);
			switch (_settings.Model)
			{
				case 0:
				case 1:
					ZPS[1] = ZS;
					ZPS[2] = ZPS[1];
					ZPS[0] = ComplexMul(ZS, _settings.ZSets.Zs.Factor);
					ZPF[1] = zpf;
					ZPF[2] = ZPF[1];
					ZPF[0] = ComplexMul(zpf, _settings.ZSets.Zf.Factor);
					ZPQ[1] = zq + zlRest;
					ZPQ[2] = ZPQ[1];
					ZPQ[0] = ComplexMul(zq, _settings.ZSets.Zq.Factor) + ComplexMul(zlRest, _settings.ZSets.Zl.Factor);
					ZPK[1] = zz;
					ZPK[2] = ZPK[1];
					ZPK[0] = ComplexMul(zz, _settings.ZSets.Zl.Factor);
					break;
				case 2:
				case 3:
					ZPS[1] = ZS;
					ZPS[2] = ZPS[1];
					ZPS[0] = ComplexMul(ZS, _settings.ZSets.Zs.Factor);
					ZPF[1] = zpf;
					ZPF[2] = ZPF[1];
					ZPF[0] = ComplexMul(zpf, _settings.ZSets.Zf.Factor);
					ZPK[1] = zzHalf;
					ZPK[2] = zzHalf;
					ZPK[0] = ComplexMul(zzHalf, _settings.ZSets.Zl.Factor);
					ZPQ[1] = zq + zlRest;
					ZPQ[2] = ZPQ[1];
					ZPQ[0] = ComplexMul(zq, _settings.ZSets.Zq.Factor) + ComplexMul(zlRest, _settings.ZSets.Zl.Factor);
					break;
			}
			// B2 takes the product before ZPQ is added to B1, so ZSum becomes (ZPS + ZPK)·ZPQ /
			// (ZPS + ZPK + ZPQ), the two sides of the fault point in parallel.
			for (int i = 0; i < 3; i++)
			{
				B1 = (ZPS[i] + ZPK[i]);
				B2 = B1 *ZPQ[i];
				B1 += ZPQ[i];
				ZSum[i] = ComplexDiv(B2, B1);
			}
			if (_settings.Model != 0)
			{
				for (int j = 0; j < 3; j++)
				{
					ZSum[j] += ZPF[j];
				}
			}
			// Type 3 sets all three weights to ZSum[0] / (2·ZSum[0] + ZSum[1]). Type 4 weights
			// index 1 only, with rdug / (ZSum[1] + rdug), which is 0 when there is no arc. Types 6
			// and 7 add rdug three times.
			switch (_settings.FtSets.FaultType)
			{
				case 0:
					for (int k = 0; k < 3; k++)
					{
						Alpha[k] = new System.Numerics.Complex(0.0d, 0.0d);
					}
					break;
				case 1:
					Alpha[1] = new System.Numerics.Complex(0.5d, 0.0d);
					Alpha[2] = new System.Numerics.Complex(0.5d, 0.0d);
					Alpha[0] = new System.Numerics.Complex(0.0d, 0.0d);
					break;
				case 2:
					B1 = ZSum[2] + ZSum[0];
					B2 = B1 + ZSum[1];
					Alpha[1] = ComplexDiv(B1, B2);
					Alpha[2] = ComplexDiv(ZSum[1], B2);
					Alpha[2] = -Alpha[2];
					Alpha[0] = ComplexDiv(ZSum[0], B2);
					Alpha[0] = -Alpha[0];
					break;
				case 3:
					B1 =ZSum[0]+ZSum[0];
					B1 += ZSum[1];
					Alpha[1] = ComplexDiv(ZSum[0], B1);
					Alpha[2]= Alpha[1];
					Alpha[0]= Alpha[1];
					break;
				case 4:
					Alpha[2] = new System.Numerics.Complex(0.0d, 0.0d);
					Alpha[0] = new System.Numerics.Complex(0.0d, 0.0d);
					B1 = ZSum[1] + rdug;
					Alpha[1] = ComplexDiv(rdug, B1);
					break;
				case 5:
					B1 = rdug + ZSum[1];
					B2 = B1 + ZSum[1];
					Alpha[1] = ComplexDiv(B1, B2);
					Alpha[2] = ComplexDiv(ZSum[1], B2);
					Alpha[0] = new System.Numerics.Complex(0.0d, 0.0d);
					break;
				case 6:
					B1 = rdug + rdug;
					B1 += rdug;
					B1 += ZSum[1];
					B1 += ZSum[0];
					B2 = B1 + ZSum[1];
					Alpha[1] = ComplexDiv(B1, B2);
					B1 = ComplexDiv(ZSum[1], B2);
					Alpha[2] = -B1;
					B1 = ComplexDiv(ZSum[0], B2);
					Alpha[0] = -B1;
					break;
				case 7:
					B1 = rdug + rdug;
					B1 += rdug;
					B1 += ZSum[0];
					B2 = B1 + B1;
					B2 += ZSum[1];
					Alpha[1] = ComplexDiv(B1, B2);
					Alpha[2] = ComplexDiv(B1, B2);
					Alpha[0] = ComplexDiv(ZSum[0], B2);
					break;
			}
			// X over R divided by 2πf. For example, X = 10, R = 1 and f = 50 give about 0.0318 s;
			// Model 1 adds zpf to both sums.
			TAU = 0.0d;
			switch (_settings.Model)
			{
				case 0:
				case 2:
				case 3:
					TAU = (zz.Imaginary + ZS.Imaginary) / (zz.Real + ZS.Real + rdug.Real) / (Constants.cst2PI * _settings.NetSets.Freq);
					break;
				case 1:
					TAU = (zz.Imaginary + ZS.Imaginary + zpf.Imaginary) / (zz.Real + ZS.Real + zpf.Real + rdug.Real) / (Constants.cst2PI * _settings.NetSets.Freq);
					break;
			}
			// Type 4 replaces TAU with the X/R of the combined impedance B2/B1. A negative result
			// is set to 0, which the fallback below then turns into 1E-3.
			if (_settings.FtSets.FaultType == 4)
			{
				B1 = (zl + zq - ipset) * rdug;
				B2 = ZS + ipset;
				B3 = ZS + zl - zz + rdug;
				B2 *= B3;
				B1 += B2;
				B2 = ZS + ipset;
				B3 = ZS + zl - zz;
				B2 *= B3;
				B3 = ZS + zz + rdug;
				B2 *= B3;
				B1 = ComplexDiv(B2, B1);
				TAU = B1.Imaginary / (Constants.cst2PI * _settings.NetSets.Freq * B1.Real);
				if (TAU < 0.0d)
				{
					TAU = 0.0d;
				}
			}
			if (_settings.FtSets.FaultType == 10)
			{
				TAU = 0.0005d;
			}
			// When TAU is nearly zero, both TAU and the voltage factor become 1E-3, which keeps
			// the later divisions finite.
			if (System.Math.Abs(TAU) > 0.000001d)
			{
				voltageOffsetFactor = -ZS.Real + ZS.Imaginary / (Constants.cst2PI * _settings.NetSets.Freq) / TAU;
			}
			else
			{
				voltageOffsetFactor = 1E-3d;
				TAU = 1E-3d;
			}
			if (_settings.FtSets.FaultType == 10)
			{
				voltageOffsetFactor = 1E-3d;
			}
			ZAlpha = zz + zq + zlRest;
			// Prefault phasors; GetMgn uses them for every negative t.
			IFD[0] = IPred;
			UFD[0] = UPred;
			UFD[1] = UFD[0] * Constants.a2;
			UFD[2] = UFD[0] * Constants.a;
			IFD[1] = IFD[0] * Constants.a2;
			IFD[2] = IFD[0] * Constants.a;
			// Type 11 solves UFP and IFP directly from E1, zp and ZAlpha. The FaultType < 11 test
			// below then skips rebuilding them, and IP[0] is copied so the offset loop sees the
			// current.
			if (_settings.FtSets.FaultType == 11)
			{
				B1 = (zp - ZAlpha) * E1;
				B2 = ZS + zp;
				E2P = ComplexDiv(B1, B2);
				B1 =E1*ZAlpha;
				B2 = E2P * ZS;
				B1 += B2;
				B2 = ZAlpha + ZS;
				UFP[0] = ComplexDiv(B1, B2);
				UFP[1] = UFP[0] * Constants.a2;
				UFP[2] = UFP[0] * Constants.a;
				B2 = E1 - E2P; 
				B1 = ZAlpha + ZS;
				IFP[0] = ComplexDiv(B2, B1);
				IFP[1] = IFP[0] * Constants.a2;
				IFP[2] = IFP[0] * Constants.a;
				IP[0] = IFP[0];
			}
			// Type 10 splits IP[1] by a current divider: IP[2] =
			// -ZSumM[0]/(ZSumM[1]+ZSumM[0])·IP[1] and IP[0] = -ZSumM[1]/(ZSumM[1]+ZSumM[0])·IP[1].
			if (_settings.FtSets.FaultType == 10)
			{
				for (int m = 0; m < 3; m++)
				{
					B1 = (ZPS[m] + ZPK[m]);
					ZSumM[m] = B1 + ZPQ[m];
				}
				System.Numerics.Complex ip1Numerator = ComplexDiv(E1 * ZSumM[1], ipset + ZPS[1]);
				B1 = ZSumM[1] * ZSumM[0];
				B2 = ZSumM[1] + ZSumM[0];
				zSumMParallel = ComplexDiv(B1, B2);
				IP[1] = ComplexDiv(ip1Numerator, ZSumM[1] + zSumMParallel);
				B1 = ZSumM[1] + ZSumM[0];
				B1 = -B1;
				B1 = ComplexDiv(IP[1], B1);
				IP[2] = ZSumM[0] * B1;
				IP[0] = ZSumM[1] * B1;
				B1 = IP[1] * ZPS[1];
				UP[1] = E1 - B1;
				B1 = -IP[2];
				UP[2] = B1 * ZPS[2];
				B1 = -IP[0];
				UP[0] = B1 * ZPS[0];
			}
			if (_settings.FtSets.FaultType < 8)
			{
				switch (_settings.Model)
				{
					case 0:
						for (int n = 0; n < 3; n++)
						{
							// A negative L1 divides by the far side ZPQ; otherwise it divides the
							// negated u0Eqv by the source side ZPS + ZPK.
							B1 = (l12 / 100.0d < 0.0d) ? ComplexDiv(u0Eqv, ZPQ[n]) : ComplexDiv(-u0Eqv, (ZPS[n] + ZPK[n]));
							switch (n)
							{
								case 0:
								case 2:
									IP[n] = Alpha[n] * B1;
									break;
								case 1:
									B2 = Alpha[n] - new System.Numerics.Complex(1.0d, 0.0d);
									IP[n] = B1 * B2;
									IP[n] = IP[n] + IFD[0];
									break;
							}
						}
						break;
					case 1:
						for (int seq = 0; seq < 3; seq++) 
						{
							// Model 1 scales u0Eqv / ZSum by the far-side share ZPQ / (ZPS + ZPK +
							// ZPQ) before applying Alpha.
							B1 = ComplexDiv((u0Eqv * ZPQ[seq]), (ZPS[seq] + ZPK[seq] + ZPQ[seq]) * ZSum[seq]);
							switch (seq)
							{
								case 0:
								case 2:
									B1 *= Alpha[seq];
									IP[seq] = -B1;
									break;
								case 1:
									B1 *= new System.Numerics.Complex(1.0d, 0.0d) - Alpha[1];
									IP[1] = B1 + IFD[0];
									break;
							}
						}
						break;
					case 2:
					case 3:
						// IStrihKD is the weighted fault-point current u0Eqv / ZSum. ISD is its
						// source-side share through the same divider. IKD comes from the voltage
						// across 2·ZPK, and ILD = ISD - IKD; Model 2 reports ILD and Model 3
						// reports IKD.
						if (l12 / 100.0d >= 0.0d) 
						{
							for (int seq = 0; seq < 3; seq++)
							{
								B1 = new System.Numerics.Complex(1.0d, 0.0d);
								B2 = ComplexDiv(u0Eqv, ZSum[seq]);
								switch (seq)
								{
									case 0:
									case 2:
										B2 = Alpha[seq] * B2;
										IStrihKD[seq] = -B2;
										break;
									case 1:
										B1 -= Alpha[1];
										IStrihKD[seq] = B1 * B2;
										break;
								}
							}
						}
						if (l12 / 100.0d >= 0.0d)
						{
							for (int seq = 0; seq < 3; seq++)
							{
								ISD[seq] = ComplexDiv(ZPQ[seq] * IStrihKD[seq], ZPS[seq] + ZPK[seq] + ZPQ[seq]);
							}
						}
						if (l12 / 100.0d >= 0.0d) 
						{
							for (int seq = 0; seq < 3; seq++)
							{
								B2 = ISD[seq] * ZPS[seq];
								B2 = -B2;
								switch (seq)
								{
									case 0:
									case 2:
										B1 = Alpha[seq] * u0Eqv;
										B2 -= B1;
										B1 = new System.Numerics.Complex(2.0d, 0.0d) * ZPK[seq];
										IKD[seq] = ComplexDiv(B2, B1);
										break;
									case 1:
										B1 = u0Eqv * (Alpha[1] - new System.Numerics.Complex(1.0d, 0.0d));
										B2 -= B1;
										B1 = ZPK[1] * new System.Numerics.Complex(2.0d, 0.0d);
										IKD[1] = ComplexDiv(B2, B1);
										break;
								}
							}
						} 
						else 
						{
							// A negative L1 uses ZZnam in place of the divided path, and ILD then
							// equals IKD.
							for (int seq = 0; seq < 3; seq++)
							{
								B1 = ComplexDiv(u0Eqv, ZZnam[seq]);
								switch (seq)
								{
									case 0:
									case 2:
										IKD[seq] = B1 * Alpha[seq];
										break;
									case 1:
									{
										B2 = Alpha[1] - new System.Numerics.Complex(1.0d, 0.0d);
										IKD[1] = B1 * B2;
										break;
									}
								}
							}
						}
						if (l12 / 100.0d >= 0.0d) 
						{
							for (int seq = 0; seq < 3; seq++)
							{
								ILD[seq] = ISD[seq] - IKD[seq];
							}
						}
						else
						{
							for (int seq = 0; seq < 3; seq++)
							{
								ILD[seq] = IKD[seq];
							}
						}
						for (int seq = 0; seq < 3; seq++)
						{
							if (_settings.Model == 2)
							{
								IP[seq] = ILD[seq];
							}
							else
							{
								IP[seq] = IKD[seq];
							}
						}
						// The prefault current is added back to index 1 for both Model 2 and Model
						// 3.
						IP[1] += IFD[0];
						break;
				}
			}
			// A negative L1 weights u0Eqv directly; otherwise each index voltage is E1 (index 1
			// only) minus its current times ZPS.
			if (l12 / 100.0d < 0.0d)
			{
				for (int seq = 0; seq < 3; seq++)
				{
					UP[seq] = u0Eqv * Alpha[seq];
				}
			} 
			else 
			{
				switch (_settings.Model)
				{
					case 0:
					case 1:
						UP[1] = E1 - IP[1] * ZPS[1];
						UP[2] = -IP[2] * ZPS[2];
						UP[0] = -IP[0] * ZPS[0];
						break;
					case 2:
					case 3:
						B1 = new System.Numerics.Complex(1.0d, 0.0d);
						B1 *= IFD[0];
						B1 += ISD[1];
						B1 *= ZPS[1];
						UP[1] = E1 - B1;
						B1 = -ISD[2];
						UP[2] = B1 * ZPS[2];
						B1 = -ISD[0];
						UP[0] = B1 * ZPS[0];
						break;
				}
			}
			if (_settings.FtSets.FaultType < 11)
			{
				// Phase 0 is the plain sum of the three indices; phases 1 and 2 mix them with
				// Constants.a2 and Constants.a.
				UFP[0] = UP[0] + UP[1] + UP[2];
				UFP[1] = UP[0] + Constants.a2 *UP[1] + Constants.a *UP[2];
				UFP[2] = UP[0] + Constants.a * UP[1] + Constants.a2 * UP[2];
				IFP[0] = IP[0] + IP[1] + IP[2];
				IFP[1] = IP[0] + Constants.a2 * IP[1] + Constants.a * IP[2];
				IFP[2] = IP[0] + Constants.a * IP[1] + Constants.a2 * IP[2];
			}
			double offset = 0.0d;
			// The offset amplitude per phase is minus root two times the imaginary part of the
			// change from prefault current. The prefault IFD[0] is taken back out of the positive sequence
			// before the phase is rebuilt.
			for (int phase = 0; phase < 3; phase++)
			{
				switch (phase)
				{
					case 0:
						offset = -(IP[1].Imaginary - IFD[0].Imaginary + IP[2].Imaginary + IP[0].Imaginary);
						break;
					case 1:
						B1 = (IP[1] - IFD[0]) * Constants.a2;
						B2 = IP[2] * Constants.a;
						offset = -(B1.Imaginary + B2.Imaginary + IP[0].Imaginary);
						break;
					case 2:
						B1 = (IP[1] - IFD[0]) * Constants.a;
						B2 = IP[2] * Constants.a2;
						offset = -(B1.Imaginary + B2.Imaginary + IP[0].Imaginary);
						break;
				}
				// Offsets between -1E-6 and 1E-6 become +1E-6, so a zero offset or -5E-7 both give
				// 1E-6. This keeps AI nonzero for the AU / AI test in GetMgn.
				if (System.Math.Abs(offset) < 0.000001d)
				{
					offset = 0.000001d;
				}
				AI[phase] = Constants.cstSqrt2 * offset;
				AU[phase] = AI[phase] * voltageOffsetFactor;
			}
			// The rotation runs last so the prefault, fault and offset arrays stay in the same
			// phase order.
			ConvertFazaFault();
		}

		/// <summary>
		/// Extra E2 angle in radians at time t, used only by fault types 8 and 9; other types get
		/// 0.
		/// </summary>
		private double E2DeltaAngle(double t)
		{
			double deltaAngle = 0.0d;
			double angleSpan;
			double midAngle;
			double swing;
			if (_settings.FtSets.FaultType == 8) 
			{
				angleSpan = _settings.FtSets.SW.MaxE1E2Angle - AgleE1E2;
				// At t = 0, with Tau1 at or above 1E-6, both exponentials equal 1, so midAngle and
				// swing are 0. midAngle then rises toward half the span, while the swing
				// oscillates with period SW.T and decays with Tau2.
				midAngle = angleSpan * (1.0d - System.Math.Exp(-ResutlDiv(t, _settings.FtSets.SW.Tau1))) / 2.0d;
				swing = angleSpan * System.Math.Cos(Constants.cst2PI * t / _settings.FtSets.SW.T) * (1.0d - System.Math.Exp(-ResutlDiv(t, _settings.FtSets.SW.Tau1))) / 2.0d;
				deltaAngle = (midAngle - swing * System.Math.Exp(-ResutlDiv(t, _settings.FtSets.SW.Tau2)));
			}
			if (_settings.FtSets.FaultType == 9)
			{
				// The bracket starts at 0 and tends to -1, so for large t the angle grows almost
				// linearly at -2πt / AMov.T.
				deltaAngle = Constants.cst2PI * t * ((System.Math.Exp(-ResutlDiv(t, _settings.FtSets.AMov.Tau)) - 1.0d) / _settings.FtSets.AMov.T);
			}
			// The sign flips when Account.NormAngle of the E2 minus E1 phase is at least π.
			return (Account.NormAngle(E2.Phase - E1.Phase) >= System.Math.PI) ? (-deltaAngle) : deltaAngle;
		}

		/// <summary>
		/// Before the fault it returns the prefault u, i and the stored E2. Afterward it turns E2
		/// and derives i over Zslq and u behind ZS.
		/// </summary>
		public System.Numerics.Complex GetE2(double t, out System.Numerics.Complex u, out System.Numerics.Complex i, out double deltaAngle)
		{
			deltaAngle = 0.0d;
			if (t < 0.0d)
			{
				u = new System.Numerics.Complex(_settings.NetSets.Up, 0.0d);
				i = System.Numerics.Complex.FromPolarCoordinates(_settings.NetSets.Ip, -_settings.NetSets.Fip);
				return E2;
			}
			System.Numerics.Complex e2Turned;
			e2Turned = System.Numerics.Complex.FromPolarCoordinates(E2.Magnitude, E2.Phase + E2DeltaAngle(t));
			i = (E1 - e2Turned) / Zslq;
			u = E1 - i * ZS;
			return e2Turned;
		}

		public void GetMgn(double t, out double[] Ut, out double[] It)
		{
			System.Numerics.Complex[] uPhasors = new System.Numerics.Complex [3] ;
			System.Numerics.Complex[] iPhasors = new System.Numerics.Complex [3] ;
			Ut = new double [3] ;
			It = new double [3] ;
			// Negative t means prefault: the output is a pure sine from UFD and IFD with no
			// offset.
			if (t < 0.0d)
			{
				for (int i = 0; i < 3; i++)
				{
					Ut[i] = 
						Constants.cstSqrt2 * 
						UFD[i].Magnitude * 
						System.Math.Sin(Constants.cst2PI * _settings.NetSets.Freq * t + UFD[i].Phase);

					It[i] = Constants.cstSqrt2 * IFD[i].Magnitude *
						System.Math.Sin(Constants.cst2PI * _settings.NetSets.Freq * t + IFD[i].Phase);
				}
				return;
			}
			// Types 8 and 9 rebuild phase 0 from the turned E2 and add Wclos inside the sine; a
			// Zslq near zero gives zero current.
			if (_settings.FtSets.FaultType == 8 || _settings.FtSets.FaultType == 9)
			{
				System.Numerics.Complex e2Turned = System.Numerics.Complex.FromPolarCoordinates(E2.Magnitude, E2.Phase + E2DeltaAngle(t));
				iPhasors[0] = (Zslq.Magnitude > 0.000001d) ? ((E1 - e2Turned) / Zslq) : new System.Numerics.Complex(0.0d, 0.0d);
				iPhasors[1] = iPhasors[0] * Constants.a2;
				iPhasors[2] = iPhasors[0] * Constants.a;
				uPhasors[0] = E1 - iPhasors[0] * ZS;
				uPhasors[1] = uPhasors[0] * Constants.a2;
				uPhasors[2] = uPhasors[0] * Constants.a;
				for (int j = 0; j < 3; j++)
				{
					Ut[j] =
						Constants.cstSqrt2 *
						uPhasors[j].Magnitude *
						System.Math.Sin(Constants.cst2PI * _settings.NetSets.Freq * t + uPhasors[j].Phase + _settings.FtSets.Wclos);

					It[j] = Constants.cstSqrt2 *
						iPhasors[j].Magnitude *
						System.Math.Sin(Constants.cst2PI * _settings.NetSets.Freq * t + iPhasors[j].Phase + _settings.FtSets.Wclos);
				}
				return;
			}
			for (int k = 0; k < 3; k++)
			{
				Ut[k] =
					Constants.cstSqrt2 *
					UFP[k].Magnitude *
					System.Math.Sin(Constants.cst2PI * _settings.NetSets.Freq * t + UFP[k].Phase);

				It[k] =
					Constants.cstSqrt2 * 
					IFP[k].Magnitude *
					System.Math.Sin(Constants.cst2PI * _settings.NetSets.Freq * t + IFP[k].Phase);

				// Terms with |t / TAU| of 15 or more are dropped; with TAU = 0.0318 s the offset
				// stops at about 0.477 s.
				if (System.Math.Abs(-t / TAU) < 15.0d)
				{
					It[k] += AI[k] * System.Math.Exp(-t / TAU);
				}
				// AU[k] is AI[k] times the factor voltageOffsetFactor from AccountValues, and AI is never zero, so
				// this ratio is that factor. The voltage offset is left out only when the factor
				// is exactly 1000000.
				if (AU[k] / AI[k] != 1000000.0d && System.Math.Abs(-t / TAU) < 15.0d)
				{
					Ut[k] += AU[k] * System.Math.Exp(-t / TAU);
				}
			}
		}

		/// <summary>
		/// Channels 0 to 2 are currents and 3 to 5 are voltages, the reverse of the list order in
		/// GetSamples. An exception, such as a chIndex outside 0 to 5, is logged and gives 0.
		/// </summary>
		public double GetMgn(double t, int chIndex)
		{
			try
			{
				System.Numerics.Complex[] uPhasors = new System.Numerics.Complex[3];
				System.Numerics.Complex[] iPhasors = new System.Numerics.Complex[3];
				System.Numerics.Complex phasor;
				double result = 0.0d;
				if (t < 0.0d)
				{
					phasor = (chIndex < 3) ? IFD[chIndex] : UFD[chIndex - 3];

					return Constants.cstSqrt2 *
						phasor.Magnitude *
						System.Math.Sin(Constants.cst2PI * _settings.NetSets.Freq * t + phasor.Phase);
				}
				// Unlike the array overload, this has no guard on the Zslq magnitude.
				if (_settings.FtSets.FaultType == 8 || _settings.FtSets.FaultType == 9)
				{
					phasor = System.Numerics.Complex.FromPolarCoordinates(E2.Magnitude, E2.Phase + E2DeltaAngle(t));
					iPhasors[0] = (E1 - phasor) / Zslq;
					iPhasors[1] = iPhasors[0] * Constants.a2;
					iPhasors[2] = iPhasors[0] * Constants.a;
					uPhasors[0] = E1 - iPhasors[0] * ZS;
					uPhasors[1] = uPhasors[0] * Constants.a2;
					uPhasors[2] = uPhasors[0] * Constants.a;
					phasor = (chIndex < 3) ? iPhasors[chIndex] : uPhasors[chIndex - 3];

					return Constants.cstSqrt2 *
						phasor.Magnitude *
						System.Math.Sin(Constants.cst2PI * _settings.NetSets.Freq * t + phasor.Phase + _settings.FtSets.Wclos);
				}
				phasor = (chIndex < 3) ? IFP[chIndex] : UFP[chIndex - 3];
				result = Constants.cstSqrt2 * 
					phasor.Magnitude *
					System.Math.Sin(Constants.cst2PI * _settings.NetSets.Freq * t + phasor.Phase);
				if (chIndex < 3)
				{
					if (System.Math.Abs(-t / TAU) < 15.0d)
					{
						result += AI[chIndex] *
							System.Math.Exp(-t / TAU);
					}
				}
				else
				{
					if (AU[chIndex - 3] / AI[chIndex - 3] != 1000000.0d &&
						System.Math.Abs(-t / TAU) < 15.0d)
					{
						result += AU[chIndex - 3] *
							System.Math.Exp(-t / TAU);
					}
				}
				return result;
			}
			catch (System.Exception e)
			{
				RetBase.Log.Logging.LogWriteException(e);
				return 0.0d;
			}
		}

		/// <summary>
		/// Returns six series: the three phase voltages, then the three phase currents. After an
		/// exception it logs and returns null.
		/// </summary>
		public System.Collections.Generic.List<System.Collections.Generic.List<System.Drawing.PointF>> GetSamples(double sampleRate = -1.0d)
		{
			try
			{
				if (sampleRate < 0.0d)
				{
					// The default rate is 20 samples per period; for example, 50 Hz gives 1000.
					// Rates outside 1000 to 10000, such as 800 at 40 Hz, fall back to 1111.
					sampleRate = _settings.NetSets.Freq * 20.0d;
					if (sampleRate < 1000.0d || sampleRate > 10000.0d)
					{
						sampleRate = 1111.0d;
					}
				}
				System.Collections.Generic.List<System.Collections.Generic.List<System.Drawing.PointF>> list = new System.Collections.Generic.List<System.Collections.Generic.List<System.Drawing.PointF>>();
				double[] ut;
				double[] it;
				for (int i = 0; i < 6; i++)
				{
					list.Add(new System.Collections.Generic.List<System.Drawing.PointF>());
				}
				// The window length times the rate, truncated: TPred 0.1, TSC 0.2 and rate 1000
				// give 300 samples.
				uint sampleCount = (uint)((_settings.TSets.TPred + _settings.TSets.TSC) * sampleRate);
				double t = -_settings.TSets.TPred;
				for (uint i = 0u; i < sampleCount; i++)
				{
					GetMgn(t, out ut, out it);
					list[0].Add(new System.Drawing.PointF((float)t, (float)ut[0]));
					list[1].Add(new System.Drawing.PointF((float)t, (float)ut[1]));
					list[2].Add(new System.Drawing.PointF((float)t, (float)ut[2]));
					list[3].Add(new System.Drawing.PointF((float)t, (float)it[0]));
					list[4].Add(new System.Drawing.PointF((float)t, (float)it[1]));
					list[5].Add(new System.Drawing.PointF((float)t, (float)it[2]));
					// Each t is derived from the loop index rather than by repeated addition, so
					// rounding does not build up over the window.
					t = -_settings.TSets.TPred + i / sampleRate;
				}
				return list;
			}
			catch (System.Exception e)
			{
				RetBase.Log.Logging.LogWriteException(e);
				return null;
			}
		}

		/// <summary>
		/// Same time grid as the list overload, but for one channel numbered as in GetMgn(t,
		/// chIndex), scaled by multY. Exceptions give null without logging.
		/// </summary>
		public System.Collections.Generic.List<System.Drawing.PointF> GetSamples(int chIndex, double sampleRate = -1.0d, double multY = 1.0d)
		{
			System.Collections.Generic.List<System.Drawing.PointF> result;
			try
			{
				if (sampleRate < 0.0d)
				{
					sampleRate = _settings.NetSets.Freq * 20.0d;
					if (sampleRate < 1000.0d || sampleRate > 10000.0d)
					{
						sampleRate = 1111.0d;
					}
				}

				var ret = new System.Collections.Generic.List<System.Drawing.PointF>();
				uint sampleCount = (uint)((_settings.TSets.TPred + _settings.TSets.TSC) * sampleRate);
				double t = -_settings.TSets.TPred;
				for (uint i = 0u; i < sampleCount; i++)
				{
					ret.Add(new System.Drawing.PointF((float)t, (float)(GetMgn(t, chIndex) * multY)));
					t = -_settings.TSets.TPred + i / sampleRate;
				}
				result = ret;
			}
			catch (System.Exception)
			{
				result = null;
			}
			return result;
		}
	}
}

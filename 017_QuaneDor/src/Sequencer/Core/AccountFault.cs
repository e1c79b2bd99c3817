/*
 * Builds the complex phasors of a three-phase system during a fault. CalcFault picks a builder by
 * fault type. Each builder starts from a balanced system of amplitude predVal (val for ABC), then
 * overwrites the faulted phases. Any other type gives an all-zero system.
 */
using System.Numerics;

namespace QuaneDor.Sequencer.Core
{
  public static class AccountFault
  {
    private static ComplexThreePhaseSystem CalcPhaseFault(int type, double val, double angle,
      double predVal)
    {
      var ret = new ComplexThreePhaseSystem(predVal);

      // The faulted phase takes amplitude val at an absolute angle; the rotation applied just
      // before only moves the healthy phases and the N entry.
      var complexVal = Complex.FromPolarCoordinates(val, angle);
      switch (type)
      {
        case (int)emFaultType.AN:
          ret.A = complexVal;
          break;
        case (int)emFaultType.BN:
          ret.Rotate(Constants.cst2div3PI);
          ret.B = complexVal;
          break;
        case (int)emFaultType.CN:
          ret.Rotate(Constants.cst4div3PI);
          ret.C = complexVal;
          break;
      }

      return ret;
    }

    private static ComplexThreePhaseSystem Calc2PhaseFault(int chanType, int type, double val, double angle,
      double predVal)
    {
      var ret = new ComplexThreePhaseSystem(predVal);
      if (chanType == (int)emAnalogChannelType.Voltage)
      {
        // In a voltage two-phase fault val is split between the two phases, so val=4 becomes 2 per
        // phase.
        val /= 2; 
      }
      // Both faulted phases share the imaginary part -predVal/2 and get opposite real parts: a
      // current fault with val=4 and predVal=2 gives 4-1i and -4-1i.
      var complexValAB = new Complex(val, -predVal / 2 );
      var complexValBC = new Complex(-val, -predVal / 2);
      switch (type)
      {
        case (int)emFaultType.AB:
          // This first rotation only affects the unfaulted phase and N; the final Rotate(angle)
          // then turns all four entries together.
          ret.Rotate(-Constants.cstPIdiv2/3);
          ret.A = complexValAB;
          ret.B = complexValBC;
          ret.Rotate(angle);
          break;
        case (int)emFaultType.BC:
          ret.Rotate(Constants.cstPIdiv2);
          ret.B = complexValAB;
          ret.C = complexValBC;
          ret.Rotate(angle);
          break;
        case (int)emFaultType.CA:
          // Works out to -π/6 - 2π/3, that is -5π/6.
          ret.Rotate(-Constants.cstPIdiv2/3 - Constants.cst2div3PI);
          ret.C = complexValAB;
          ret.A = complexValBC;
          ret.Rotate(angle);
          break;
      }

      return ret;
    }

    private static ComplexThreePhaseSystem Calc3PhaseFault(int type, double val, double angle)
    {
      return new ComplexThreePhaseSystem(val, angle);
    }

    public static ComplexThreePhaseSystem CalcFault(int chanType, int type, double val, double angle, double predVal)
    {
      switch (type)
      {
        case (int)emFaultType.AN:
        case (int)emFaultType.BN:
        case (int)emFaultType.CN:
          return CalcPhaseFault(type, val, angle, predVal);
        case (int)emFaultType.AB:
        case (int)emFaultType.BC:
        case (int)emFaultType.CA:
          return Calc2PhaseFault(chanType, type, val, angle, predVal);
        case (int)emFaultType.ABC:
          return Calc3PhaseFault(type, val, angle);
        default:
          return new ComplexThreePhaseSystem();
      }
    }
  }
}

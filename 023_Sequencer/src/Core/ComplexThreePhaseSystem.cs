using System.Numerics;

namespace Sequencer.Core
{
  /// <summary>
  /// Holds phases A, B, C and a fourth slot N; slots are addressed through emPhase casts, so
  /// emPhase values must stay 0..3.
  /// </summary>
  public class ComplexThreePhaseSystem
  {
    private const int MaxChannelCount = 4;
    public Complex[] channels = new Complex[MaxChannelCount];

    public ComplexThreePhaseSystem(double amp = 0, double angle = 0, bool positivePhaseSequence = true)
    {
      // Positive sequence steps each phase back by 120 degrees: with angle 0, A is at 0, B at
      // -120, C at +120 degrees.
      double tmpK = positivePhaseSequence ? -Constants.cst2div3PI : Constants.cst2div3PI;
      for (int i = 0; i < 3; ++i)
      {
        channels[i] = Complex.FromPolarCoordinates(amp, angle + tmpK * i);
      }
      // SumOfPhaseChannels runs while channel 3 is still zero, so N gets A+B+C; for equal
      // amplitudes that is about zero.
      channels[3] = SumOfPhaseChannels;
    }

      /// <summary>
      /// Copies all four slots; if val is null, every slot is left at zero instead of throwing.
      /// </summary>
      public ComplexThreePhaseSystem(ComplexThreePhaseSystem val)
      {
          try
          {
              for (int i = 0; i < MaxChannelCount; i++)
              {
                  channels[i] = val.channels[i];
              }
          }
          catch
          {
              for (int i = 0; i < MaxChannelCount; i++)
              {
                  channels[i] = new Complex(0,0);
              }
              
          }
      }

    public Complex A
    {
      get { return channels[(int)emPhase.A]; }
      set { channels[(int)emPhase.A] = value; }
    }

    public Complex B
    {
      get { return channels[(int)emPhase.B]; }
      set { channels[(int)emPhase.B] = value; }
    }

    public Complex C
    {
      get { return channels[(int)emPhase.C]; }
      set { channels[(int)emPhase.C] = value; }
    }

    public Complex N
    {
      get { return channels[(int)emPhase.N]; }
      set { channels[(int)emPhase.N] = value; }
    }

    public Complex SumOfPhaseChannels
    {
      get
      {
        Complex ret = 0;
        // Adds all four slots including N, so after N is set this is no longer the phase-only sum.
        foreach (var chan in channels)
        {
          ret += chan;
        }
        return ret;
      }
    }

    /// <summary>
    /// Keeps each magnitude and shifts its phase; ACW false turns the other way. N is rotated too.
    /// </summary>
    public void Rotate(double Angle, bool ACW = true)
    {
      for (int i = 0; i < MaxChannelCount; ++i)
      {
        channels[i] = Complex.FromPolarCoordinates(channels[i].Magnitude, channels[i].Phase + (ACW ? Angle : -Angle));
      }
    }
  }
}

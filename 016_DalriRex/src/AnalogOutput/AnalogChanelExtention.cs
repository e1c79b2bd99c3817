/*
 * Converts an analog channel's amplitude and angle to and from a complex number: a null channel
 * reads as zero, and writing to a null channel does nothing.
 */
using System;
using System.Numerics;
using RetBase.Sequencer;
using RetBase.Tools;

namespace DalriRex.AnalogOutput
{
    public static class AnalogChanelExtention
    {
        public static Complex ToComplex(this IAnalogChanel parent)
        {
            if (parent == null)
                return Complex.Zero;

            return Complex.FromPolarCoordinates(parent.Amp, parent.Angle);
        }

        public static void SetComplex(this IAnalogChanel parent, Complex data)
        {
            if (parent == null)
                return;

            // A part is written only when it differs by more than the epsilon. Phase lies in (-π,
            // π], so an Angle of 3π/2 is replaced by -π/2, and a zero-magnitude input sets Angle
            // to 0.
            if (Math.Abs(parent.Amp - data.Magnitude) > GlobalConstants.epsilon)
                parent.Amp = data.Magnitude;

            if (Math.Abs(parent.Angle - data.Phase) > GlobalConstants.epsilon)
                parent.Angle = data.Phase;
        }
    }
}

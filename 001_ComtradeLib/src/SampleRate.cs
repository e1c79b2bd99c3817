/*
 * Parses one sample-rate line of the form "frequency,last sample number" into Freq, read with the
 * invariant culture, and LastIndex. A malformed or short line throws.
 */
using System;
using System.Globalization;

namespace ComtradeLib {

    internal class SampleRate {
        public double Freq { get; set; }
        public long LastIndex { get; set; }

        public SampleRate(string ln) {
            try {
                var substrings = ln.Split(new char[] { ',' });
                Freq = double.Parse(substrings[0], CultureInfo.InvariantCulture);
                LastIndex = long.Parse(substrings[1]);
            } catch (Exception ) {
                throw;
            }
        }
    }
}

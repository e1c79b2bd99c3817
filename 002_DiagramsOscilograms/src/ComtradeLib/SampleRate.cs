/*
 * Parses one "frequency,last sample index" line into Freq and LastIndex; a malformed or too-short
 * line makes the constructor throw.
 */
using System;
using System.Globalization;

namespace ComtradeLib
{
    public class SampleRate
    {
        public double Freq { get; set; }
        public long LastIndex { get; set; }
        public SampleRate(string ln)
        {
            try
            {
                string[] subStrings = ln.Split(',');
                Freq = double.Parse(subStrings[0].Replace(',', '.'), CultureInfo.InvariantCulture);
                LastIndex = long.Parse(subStrings[1]);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}

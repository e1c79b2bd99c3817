

/*
 * Holds one analog channel's name, amplitude, angle and frequency as display strings, built from
 * numbers or from ready text.
 */
namespace Sequencer.ViewModel
{
    public class ProtAnalogChannel
    {
        public ProtAnalogChannel()
        {

        }


        /// <summary>
        /// Numbers are rounded to three decimals in the current culture: 1.23456 becomes "1.235".
        /// </summary>
        public ProtAnalogChannel(string name, double amp, double angle, double freq)
        {
            Name = name;
            Amp = string.Format("{0:0.000}", amp);
            Angle = string.Format("{0:0.000}", angle);
            Freq = string.Format("{0:0.000}", freq);
        }

        /// <summary>
        /// Text is stored unchanged, unrounded and unchecked.
        /// </summary>
        public ProtAnalogChannel(string name, string amp, string angle, string freq)
        {
            Name = name;
            Amp = amp;
            Angle = angle;
            Freq = freq;
        }

        public string Name { get; set; }
        public string Amp { get; set; }
        public string Angle { get; set; }
        public string Freq { get; set; }
    }
}

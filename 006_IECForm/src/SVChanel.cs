/*
 * Holds the settings of one analog channel and moves them to and from an XML element whose
 * attributes carry the same names. The XElement constructor reads those attributes with per-field
 * defaults and falls back to -1 error markers when the element is null or reading throws.
 * GetXElement builds a fresh "Output" element, while SetXml overwrites the attributes of an
 * existing one. Equality compares every field, with a small tolerance on the decimal values.
 */
using System;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Windows.Forms;

namespace IECForm
{
	public class SVChanel
	{
        private int num;
        public int Num { get { return num; } set { num = value; } }

        private string name;
        public string Name { get { return name; } set { name = value; } }

        private string title;
        public string Title { get { return title; } set { title = value; } }

        /// <summary>
        /// Written to XML as a plain integer and read back with byte.TryParse, so only 0–255
        /// survive a round trip.
        /// </summary>
        private byte type; // 0 - Ток; 1 - Напряжение
        public byte Type { get { return type; } set { type = value; } }

        private decimal amp;
        public decimal Amp { get { return amp; } set { amp = value; } }

        private decimal phase;
        public decimal Phase { get { return phase; } set { phase = value; } }

        /// <summary>
        /// Constructors default this to 50 rather than 0, and the XML constructor also uses 50 when
        /// neither the element nor its parent gives a readable value.
        /// </summary>
        private decimal freq;
        public decimal Freq { get { return freq; } set { freq = value; } }

        private uint quality;
        public uint Quality { get { return quality; } set { quality = value; } }        
        
        #region Constructors
        public SVChanel() : this(0, "", "", 0) { }

        public SVChanel(byte num, string name, string title, byte type, decimal amp = 0, decimal phase = 0, decimal freq = 50, uint quality = 0, bool derived = false)
        {
            Num = num;
            Name = name;
            Title = title;
            Type = type;
            Amp = amp;
            Phase = phase;
            Freq = freq;
            Quality = quality;
        }

        public SVChanel(SVChanel val)
        {
            Num = val.Num;
            Name = val.Name;
            Title = val.Title;
            Type = val.Type;
            Amp = val.Amp;
            Phase = val.Phase;
            Freq = val.Freq;
            Quality = val.Quality;
        }

        
        /// <summary>
        /// Each attribute is read independently, so a missing or unparsable one only resets that
        /// field to its default (0, empty string, or 50 for Freq) while the rest still load.
        /// </summary>
        public SVChanel(XElement el)
        {
            XAttribute atr;
            uint buint;
            byte b;
            decimal d;
            string str;
            try
            {
                // Check for a null XElement or if invalid arguments passed.
                if (el == null)
                {
                    // Amp, Phase and Freq of -1 mark a channel that could not be read at all,
                    // which keeps it apart from the 0/0/50 values a readable but empty element
                    // gets.
                    Num = -1;
                    Title = str = "";
                    Name = str;
                    Type = 0;
                    Amp = -1;
                    Phase = -1;
                    Freq = -1;
                    Quality = 0;
                    return;
                }
                atr = el.Attribute("Num");
                // byte.TryParse limits the number to 0–255, so "300" or "-1" both read as 0.
                Num = (atr != null && byte.TryParse(atr.Value, out b)) ? b : 0;
                atr = el.Attribute("Name");
                Name = (atr != null) ? atr.Value : string.Empty;
                atr = el.Attribute("Title");
                Title = (atr != null) ? atr.Value : string.Empty;
                atr = el.Attribute("Type");
                Type = (atr != null && byte.TryParse(atr.Value, out b)) ? b : (byte)0;
                atr = el.Attribute("Amp");
                Amp = (atr != null && decimal.TryParse(atr.Value, out d)) ? d : 0;
                atr = el.Attribute("Phase");
                Phase = (atr != null && decimal.TryParse(atr.Value, out d)) ? d : 0;
                // A channel without its own Freq takes the one on its parent, so a parent with
                // Freq="60" gives 60 to every child lacking the attribute; with no parent,
                // el.Parent is null, the lookup throws, and the catch block applies the error
                // markers.
                atr = el.Attribute("Freq");
                if (atr == null)
                    atr = el.Parent.Attribute("Freq");
                Freq = (atr != null && decimal.TryParse(atr.Value, out d)) ? d : 50;
                atr = el.Attribute("Quality");
                Quality = (atr != null && uint.TryParse(atr.Value, out buint)) ? buint : 0;
            }
            catch
            {
                Num = -1;
                Title = str = "";
                Name = str;
                Type = 0;
                Amp = -1;
                Phase = -1;
                Freq = -1;
                Quality = 0;
            }

        }
        #endregion

        #region Functions
        /// <summary>
        /// Builds a new detached element on each read; Amp and Phase get three decimals and Freq
        /// two, so a phase of 120.12345 is written as "120.123", and both this formatting and
        /// decimal.TryParse use the current culture.
        /// </summary>
        public XElement GetXElement
        {
            get
            {
                return new XElement("Output",
                                    new XAttribute("Num", Num),
                                    new XAttribute("Name", Name),
                                    new XAttribute("Title", Title),
                                    new XAttribute("Type", Type),
                                    new XAttribute("Amp", Amp.ToString("0.000")),
                                    new XAttribute("Phase", Phase.ToString("0.000")),
									new XAttribute("Freq", Freq.ToString("0.00")),
                                    new XAttribute("Quality", Quality.ToString())
                    );
            }
        }
        #endregion

        /// <summary>
        /// Overwrites this channel's attributes on an existing element, leaving its other
        /// attributes and children intact; a null element is ignored, and any failure is reported
        /// with a message box instead of being thrown.
        /// </summary>
        public void SetXml(XElement el)
        {
            try
            {
                // Check for a null XElement or if invalid arguments passed.
                if (el == null)
                    return;

                el.SetAttributeValue("Num", Num);
                el.SetAttributeValue("Name", Name);
                el.SetAttributeValue("Title", Title);
                el.SetAttributeValue("Type", Type);
                el.SetAttributeValue("Amp", Amp.ToString("0.000"));
                el.SetAttributeValue("Phase", Phase.ToString("0.000"));
                el.SetAttributeValue("Freq", Freq.ToString("0.00"));
                el.SetAttributeValue("Quality", Quality.ToString());
            }
            catch
            {
                MessageBox.Show("Ошибка формирования данных!", "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }


        #region base funcs

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (!(obj is SVChanel))
                return false;

            if (((SVChanel) obj).Num != Num)
                return false;
            if (((SVChanel) obj).Name != Name)
                return false;
            if (((SVChanel) obj).Title != Title)
                return false;
            if (((SVChanel) obj).Type != Type)
                return false;
            // Amp, Phase and Freq may differ by up to 0.0001: amplitudes 1.00005 and 1.0 count as
            // equal, while 1.0002 and 1.0 do not.
            if (Math.Abs(((SVChanel) obj).Amp - Amp) > 0.0001M)
                return false;
            if (Math.Abs(((SVChanel) obj).Phase - Phase) > 0.0001M)
                return false;
            if (Math.Abs(((SVChanel) obj).Freq - Freq) > 0.0001M)
                return false;
            if (((SVChanel) obj).Quality != Quality)
                return false;

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// A null on the left equals only null; otherwise Equals decides, and it returns false for
        /// a null on the right.
        /// </summary>
        public static bool operator ==(SVChanel val1, SVChanel val2)
        {
            if (ReferenceEquals(val1, null))
                return ReferenceEquals(val2, null);
            return val1.Equals(val2);
        }

        public static bool operator !=(SVChanel val1, SVChanel val2)
        {
            return !(val1 == val2);
        }

        #endregion
	}
}

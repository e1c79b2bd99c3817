/*
 * Holds the fault settings for one group of current or voltage channels and turns them into
 * channel vectors. AccountFault.CalcFault takes the channel kind, fault type, amplitude and angle
 * and returns a three-phase system. CalcChannelValues copies that system into each channel by its
 * phase. Only the four scalar settings are saved to XML. The channel values are rebuilt from them
 * after loading and whenever the constructor is given channels.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using QuaneDor.Info;
using RetBase.Log;
using Sequencer.Core;
using ComplexThreePhaseSystem = QuaneDor.Sequencer.Core.ComplexThreePhaseSystem;

namespace Sequencer.Model
{
    /// <summary>
    /// Параметры аварии по току (ChannelsType 0) или напряжению (1) для одной группы каналов:
    /// тип аварии (emFaultType), амплитуда и угол (рад). Каналы группы рассчитываются из них.
    /// </summary>
    public class FaultIorU
    {
        /// <summary>
        /// Defaults: current channels, fault type AN, zero amplitude and angle, and an empty
        /// channel list.
        /// </summary>
        public FaultIorU()
        {
            ChannelsType = 0;
            Type = (int)emFaultType.AN;
            Amp = 0;
            Angle = 0;
            Channels = new List<AnalogChannel>();
        }

        /// <summary>
        /// Runs the defaults from the parameterless constructor first, then overrides the channel
        /// kind and amplitude, so Type stays AN.
        /// </summary>
        public FaultIorU(int chanType, List<AnalogChannel> channels) : this()
        {
            ChannelsType = chanType;
            // The starting amplitude depends on the channel kind: Constants.cstIxx for current
            // (0), and Constants.cstUxx for any other value.
            Amp = chanType == 0 ? Constants.cstIxx : Constants.cstUxx;
            // The caller's list is kept as it is, not copied, so the recalculation below writes
            // straight into the caller's channel objects.
            Channels = channels;
            // Vectors are computed at once, so a new group never holds stale channel values.
            CalcChannelValues();
        }

        /// <summary>
        /// Deep copy: each channel is cloned, so changing the copy's channels leaves the source
        /// untouched.
        /// </summary>
        public FaultIorU(FaultIorU val)
        {
            ChannelsType = val.ChannelsType;
            Type = val.Type;
            Amp = val.Amp;
            Angle = val.Angle;
            Channels = new List<AnalogChannel>(val.Channels.Select(ch => new AnalogChannel(ch)));
        }

        /// <summary>
        /// 0 - ток, 1 - напряжение
        /// </summary>
        public int ChannelsType { get; set; }
        /// <summary>
        /// Тип аварии (emFaultType)
        /// </summary>
        public int Type { get; set; }
        /// <summary>
        /// Fault amplitude. Its default is chosen by ChannelsType in the channel constructor.
        /// </summary>
        public double Amp { get; set; }
        /// <summary>
        /// Угол (рад)
        /// </summary>
        public double Angle { get; set; }
        /// <summary>
        /// Channels that CalcChannelValues writes into. They are not serialized or compared.
        /// </summary>
        public List<AnalogChannel> Channels { get; set; }

        /// <summary>
        /// Предельная амплитуда аварийной величины: наименьший предел каналов группы, для
        /// напряжения при двухфазной аварии - предельное линейное напряжение.
        /// </summary>
        public double Max
        {
            get
            {
                // Fallback limit for when there are no channels: Constants.cstIMax for current,
                // Constants.cstUlnMax for voltage.
                double max = ChannelsType == 0 ? Constants.cstIMax : Constants.cstUlnMax;
                if (Channels != null && Channels.Count > 0)
                    max = Channels.Min(ch => ch.AmpMax);
                // A current limit is returned as is. A voltage limit goes through
                // AccountFault.CalcFaultUmax together with the fault type.
                return ChannelsType == 0 ? max : AccountFault.CalcFaultUmax(Type, max);
            }
        }

        /// <summary>
        /// Пересчитывает амплитуды и углы каналов группы по их фазам.
        /// </summary>
        public void CalcChannelValues()
        {
            if (Channels == null) return;
            // Prefault value handed to the calculation: 0 for current, the constant
            // Constants.cstUxx for voltage.
            double predVal = ChannelsType == 0 ? 0d : Constants.cstUxx;
            // sys.channels is indexed by channel phase in the loop below.
            ComplexThreePhaseSystem sys = AccountFault.CalcFault(ChannelsType, Type, Amp, Angle, predVal);
            foreach (AnalogChannel ch in Channels)
            {
                // Only phases 0 to 3 are mapped. A channel with any other phase keeps its previous
                // amplitude and angle.
                if (ch.Phase >= 0 && ch.Phase < 4)
                    ch.SetAmplitudeAngle(sys.channels[ch.Phase]);
            }
        }

        public XElement GetXElement
        {
            get
            {
                try
                {
                    // Amp and Angle are written with the invariant culture, so "0.5" always uses a
                    // dot and LoadFromXElement reads it back the same way.
                    return new XElement("FaultIU",
                        new XAttribute("ChannelType", ChannelsType.ToString()),
                        new XAttribute("Type", Type.ToString()),
                        new XAttribute("Amp", Amp.ToString(CultureInfo.InvariantCulture)),
                        new XAttribute("Angle", Angle.ToString(CultureInfo.InvariantCulture)));
                }
                catch (Exception ex)
                {
                    Logging.LogWriteException(ex);
                    return null;
                }
            }
        }

        /// <summary>
        /// Отсутствующие или неверные атрибуты дают 0; каналы пересчитываются.
        /// </summary>
        public bool LoadFromXElement(XElement el)
        {
            // A null element or one with another name is rejected before any property changes.
            if (el == null || el.Name != "FaultIU") return false;
            try
            {
                int nVal;
                double dVal;
                XAttribute attr = el.Attribute("ChannelType");
                ChannelsType = attr != null && int.TryParse(attr.Value, out nVal) ? nVal : 0;
                attr = el.Attribute("Type");
                Type = attr != null && int.TryParse(attr.Value, out nVal) ? nVal : 0;
                attr = el.Attribute("Amp");
                // NumberStyles.Any with the invariant culture reads values such as "1.5" or
                // "1e-3". A value written with a comma decimal separator does not parse the same
                // way.
                Amp = attr != null && double.TryParse(attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out dVal) ? dVal : 0;
                attr = el.Attribute("Angle");
                Angle = attr != null && double.TryParse(attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out dVal) ? dVal : 0;
                // Channels are recalculated from the loaded settings, because XML keeps only the
                // four scalar values. If this throws, the properties are already loaded but the
                // method returns false.
                CalcChannelValues();
                return true;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return false;
            }
        }

        /// <summary>
        /// Compares the channel kind, fault type, and amplitude and angle to within 1e-6. Two
        /// groups with different Channels can still be equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (!(obj is FaultIorU)) return false;
            var val = (FaultIorU)obj;
            if (val.ChannelsType != ChannelsType) return false;
            if (val.Type != Type) return false;
            if (Math.Abs(val.Amp - Amp) > 0.000001) return false;
            if (Math.Abs(val.Angle - Angle) > 0.000001) return false;
            return true;
        }
        public override int GetHashCode() { return base.GetHashCode(); }
        public static bool operator ==(FaultIorU val1, FaultIorU val2)
        {
            // Two nulls or the same reference are equal. A null left side is unequal to any
            // object. Otherwise Equals handles a null right side.
            if ((ReferenceEquals(val1, null) && ReferenceEquals(val2, null)) || ReferenceEquals(val1, val2)) return true;
            if (ReferenceEquals(val1, null)) return false;
            return val1.Equals(val2);
        }
        public static bool operator !=(FaultIorU val1, FaultIorU val2)
        {
            return !(val1 == val2);
        }
    }
}

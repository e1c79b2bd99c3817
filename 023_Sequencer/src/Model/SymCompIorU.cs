/*
 * Holds the zero, positive and negative sequence components of one quantity as AnalogChannel
 * objects: a current when ChannelsType is 0, a voltage otherwise. It derives the phase channels of
 * the group from them. CalcChannelValues turns the three components into a three-phase system with
 * AccountFault.CalcFromSymComponents and writes it into the channels whose Phase is 0..2, but only
 * if no channel would exceed its AmpMax. SetDefaultValues and LoadFromXElement both end with this
 * recalculation, so after either call the channels follow the components. On load, each
 * Null/Positive/Negative wrapper must hold an "Output" child.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Xml.Linq;
using RetBase.Log;
using Sequencer.Core;
using ComplexThreePhaseSystem = QuaneDor.Sequencer.Core.ComplexThreePhaseSystem;

namespace Sequencer.Model
{
    /// <summary>
    /// Симметричные составляющие (нулевая, прямая, обратная) тока (ChannelsType 0) или напряжения
    /// (1) одной группы; фазные каналы группы рассчитываются из них.
    /// </summary>
    public class SymCompIorU
    {
        /// <summary>
        /// Defaults to the current type (0) with no phase channels.
        /// </summary>
        public SymCompIorU()
        {
            ChannelsType = 0;
            Channels = new List<AnalogChannel>();
            SetDefaultValues();
        }

        public SymCompIorU(int chanType, List<AnalogChannel> channels)
        {
            ChannelsType = chanType;
            // The list is kept by reference, not copied, so the recalculation writes into the
            // caller's AnalogChannel objects.
            Channels = channels;
            SetDefaultValues();
        }

        /// <summary>
        /// Makes a deep copy: the components and each channel are cloned, so the copy can be edited
        /// and recalculated without touching the source group.
        /// </summary>
        public SymCompIorU(SymCompIorU val)
        {
            ChannelsType = val.ChannelsType;
            NullSymComp = new AnalogChannel(val.NullSymComp);
            PositiveSymComp = new AnalogChannel(val.PositiveSymComp);
            NegativeSymComp = new AnalogChannel(val.NegativeSymComp);
            Channels = new List<AnalogChannel>(val.Channels.Select(ch => new AnalogChannel(ch)));
        }

        public int ChannelsType { get; set; }
        public AnalogChannel NullSymComp { get; set; }
        public AnalogChannel PositiveSymComp { get; set; }
        public AnalogChannel NegativeSymComp { get; set; }
        public List<AnalogChannel> Channels { get; set; }

        /// <summary>
        /// Прямая составляющая - номинальная величина, нулевая и обратная - ноль.
        /// </summary>
        public void SetDefaultValues()
        {
            PositiveSymComp = new AnalogChannel(1, ChannelsType, (int)emPhase.A);
            NegativeSymComp = new AnalogChannel(2, ChannelsType, (int)emPhase.A) { Amp = 0 };
            NullSymComp = new AnalogChannel(0, ChannelsType, (int)emPhase.A) { Amp = 0 };
            // Names and titles are the quantity letter plus the sequence number. For example,
            // ChannelsType 1 gives "U1", "U2" and "U0", and type 0 gives "I1", "I2" and "I0".
            PositiveSymComp.Name = PositiveSymComp.Title = (ChannelsType == 0 ? "I" : "U") + "1";
            NegativeSymComp.Name = NegativeSymComp.Title = (ChannelsType == 0 ? "I" : "U") + "2";
            NullSymComp.Name = NullSymComp.Title = (ChannelsType == 0 ? "I" : "U") + "0";
            // The result is ignored here. If some channel's AmpMax is below its derived magnitude,
            // the channels keep their previous values.
            CalcChannelValues();
        }

        /// <summary>
        /// Рассчитывает фазные каналы. Если амплитуда какого-либо канала превышает его предел,
        /// каналы не меняются и возвращается false.
        /// </summary>
        public bool CalcChannelValues()
        {
            try
            {
                if (Channels == null) return false;
                // The arguments go in the order zero, positive, negative, matching the sequence
                // numbers 0, 1 and 2 used in SetDefaultValues.
                ComplexThreePhaseSystem sys = AccountFault.CalcFromSymComponents(NullSymComp.ComplexVal, PositiveSymComp.ComplexVal, NegativeSymComp.ComplexVal);
                foreach (AnalogChannel ch in Channels)
                {
                    // There are two passes so that the limits are checked for all channels before
                    // any is written. A failure therefore leaves every channel unchanged, not half
                    // updated. For example, if phase B comes out at 12 and its AmpMax is 10, phase
                    // A is not updated either, even if it is within its own limit. Channels with
                    // Phase outside 0..2 are neither checked nor written.
                    if (ch.Phase >= 0 && ch.Phase < 3 && sys.channels[ch.Phase].Magnitude > ch.AmpMax)
                        return false;
                }
                foreach (AnalogChannel ch in Channels)
                {
                    if (ch.Phase >= 0 && ch.Phase < 3)
                        ch.SetAmplitudeAngle(sys.channels[ch.Phase]);
                }
                return true;
            }
            catch (Exception ex)
            {
                // Exceptions are logged and reported as false, the same result as exceeding a
                // limit.
                Logging.LogWriteException(ex);
                return false;
            }
        }

        public XElement GetXElement
        {
            get
            {
                try
                {
                    // The ChannelType attribute is what lets SymComp.LoadFromXElement send this
                    // element back to the right half.
                    return new XElement("SymCompIU",
                        new XAttribute("ChannelType", ChannelsType.ToString()),
                        new XElement("Null", NullSymComp.GetXElement),
                        new XElement("Positive", PositiveSymComp.GetXElement),
                        new XElement("Negative", NegativeSymComp.GetXElement));
                }
                catch (Exception ex)
                {
                    Logging.LogWriteException(ex);
                    return null;
                }
            }
        }

        public bool LoadFromXElement(XElement el)
        {
            try
            {
                if (el == null || el.Name != "SymCompIU") return false;
                XElement comp;
                // Each wrapper is optional; if one is missing, that component keeps its current
                // value, so a partial file only overrides what it contains.
                if ((comp = el.Element("Null")) != null) NullSymComp.LoadFromXElement(comp.Element("Output"));
                if ((comp = el.Element("Positive")) != null) PositiveSymComp.LoadFromXElement(comp.Element("Output"));
                if ((comp = el.Element("Negative")) != null) NegativeSymComp.LoadFromXElement(comp.Element("Output"));
                // The phase channels are recalculated from the loaded components. The load still
                // returns true even if a limit blocks the update.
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
        /// The Channels list is not compared, only the type and the three components, using
        /// AnalogChannel's != operator.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (!(obj is SymCompIorU)) return false;
            var val = (SymCompIorU)obj;
            if (val.ChannelsType != ChannelsType) return false;
            if (val.NullSymComp != NullSymComp) return false;
            if (val.PositiveSymComp != PositiveSymComp) return false;
            if (val.NegativeSymComp != NegativeSymComp) return false;
            return true;
        }
        public override int GetHashCode() { return base.GetHashCode(); }
        public static bool operator ==(SymCompIorU val1, SymCompIorU val2)
        {
            // Both null or the same reference gives true; a null left side alone gives false;
            // otherwise the result comes from Equals, which returns false for a null right side.
            if ((ReferenceEquals(val1, null) && ReferenceEquals(val2, null)) || ReferenceEquals(val1, val2)) return true;
            if (ReferenceEquals(val1, null)) return false;
            return val1.Equals(val2);
        }
        public static bool operator !=(SymCompIorU val1, SymCompIorU val2)
        {
            return !(val1 == val2);
        }
    }
}

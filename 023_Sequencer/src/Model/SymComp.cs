/*
 * Holds the symmetrical components of one virtual analog output group as two halves: CompI
 * (ChannelsType 0, the current channels) and CompU (ChannelsType 1, the voltage channels). The
 * constructor that takes the device info and the group sorts each output of the group into one
 * half by its source type. The XML constructor builds those channel lists first and then overlays
 * the saved component values, so the channel lists always come from the device and never from the
 * file. Recalculation and defaults are forwarded to both halves. Equality compares the two halves
 * by value and ignores Index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using RetBase.Log;

namespace Sequencer.Model
{
    /// <summary>
    /// Симметричные составляющие тока и напряжения одной группы аналоговых выходов; сохраняется
    /// элементом "SymmetricalComponents".
    /// </summary>
    public class SymComp
    {
        /// <summary>
        /// Index stays 0 and both halves get empty channel lists, so recalculation has no phase
        /// channels to write.
        /// </summary>
        public SymComp()
        {
            CompI = new SymCompIorU(0, new List<AnalogChannel>());
            CompU = new SymCompIorU(1, new List<AnalogChannel>());
        }

        public SymComp(Info retom, VirtualAnalogOutputInfo gr)
        {
            // Index is the position of this group in the device's list of virtual analog groups,
            // and it is written to XML as the "Index" attribute.
            Index = retom.VirtualAnalogOutputGroups.IndexOf(gr);
            var currents = new List<AnalogChannel>();
            var voltages = new List<AnalogChannel>();
            foreach (AnalogOutputInfo ch in gr)
            {
                var ach = new AnalogChannel(ch, BaseAnalogChannel.ChanelIndex(retom, ch));
                // Only outputs whose source type is Voltage go to CompU; every other source type
                // is treated as a current and goes to CompI.
                if (ch.SourceType == SourceTypeEnum.Voltage)
                    voltages.Add(ach);
                else
                    currents.Add(ach);
            }
            CompI = new SymCompIorU(0, currents);
            CompU = new SymCompIorU(1, voltages);
        }

        /// <summary>
        /// Chaining to the device constructor first creates the channels and the default
        /// components, and the saved values then overwrite them. If loading fails, it is only
        /// logged, and the defaults remain.
        /// </summary>
        public SymComp(XElement el, Info retom, VirtualAnalogOutputInfo gr) : this(retom, gr)
        {
            LoadFromXElement(el);
        }

        /// <summary>
        /// Makes a deep copy: each half is cloned, channels included, so editing the copy leaves
        /// the original unchanged.
        /// </summary>
        public SymComp(SymComp val)
        {
            Index = val.Index;
            CompI = new SymCompIorU(val.CompI);
            CompU = new SymCompIorU(val.CompU);
        }

        public int Index { get; set; }
        public SymCompIorU CompI { get; set; }
        public SymCompIorU CompU { get; set; }

        /// <summary>
        /// Каналы тока, затем напряжения
        /// </summary>
        public List<AnalogChannel> Channels
        {
            // Builds a new list on each call, so adding or removing items in the result does not
            // change either half.
            get { return CompI.Channels.Concat(CompU.Channels).ToList(); }
        }

        public void CalcChannelValues()
        {
            CompI.CalcChannelValues();
            CompU.CalcChannelValues();
        }

        public void SetDefaultValues()
        {
            CompI.SetDefaultValues();
            CompU.SetDefaultValues();
        }

        /// <summary>
        /// The device info is not used; this does the same as the parameterless overload.
        /// </summary>
        public void SetDefaultValues(Info retom)
        {
            SetDefaultValues();
        }

        public XElement GetXElement
        {
            get
            {
                try
                {
                    // On any exception the error is logged and null is returned, so callers get
                    // null instead of an exception.
                    return new XElement("SymmetricalComponents",
                        new XAttribute("Index", Index.ToString()),
                        CompI.GetXElement,
                        CompU.GetXElement);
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
                // A null element or one with another name returns false without changing any
                // state.
                if (el == null || el.Name != "SymmetricalComponents") return false;
                foreach (XElement itm in el.Elements("SymCompIU"))
                {
                    var chType = itm.Attribute("ChannelType");
                    // ChannelType "0" loads into the current half; a missing attribute or any
                    // other value loads into the voltage half. If the file has several elements of
                    // the same type, the last one wins.
                    if (chType != null && chType.Value == "0")
                        CompI.LoadFromXElement(itm);
                    else
                        CompU.LoadFromXElement(itm);
                }
                return true;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return false;
            }
        }

        /// <summary>
        /// Index is not compared, and the halves are compared with SymCompIorU's overloaded !=
        /// operator, which compares values, not references.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (!(obj is SymComp)) return false;
            if (((SymComp)obj).CompI != CompI) return false;
            if (((SymComp)obj).CompU != CompU) return false;
            return true;
        }
        public override int GetHashCode() { return base.GetHashCode(); }
    }
}

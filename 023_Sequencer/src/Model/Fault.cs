/*
 * Describes the fault applied to one analog output group, split into a current part and a voltage
 * part, each a FaultIorU holding its own channels. Building from a group sorts the group's outputs
 * by source type and records the group's position as Index. Loading keeps those channels and only
 * reads parameters into the two parts, routing each "FaultIU" child by its ChannelType attribute.
 * Channel values are calculated per part, current first, then voltage.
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
    /// Авария одной группы аналоговых выходов: параметры по току и по напряжению; сохраняется
    /// элементом "Fault".
    /// </summary>
    public class Fault
    {
        public Fault()
        {
            Index = 0;
            IsEqualsIUFaults = true;
            // The default has empty channel lists; the part codes are 0 for current and 1 for
            // voltage.
            FaultI = new FaultIorU(0, new List<AnalogChannel>());
            FaultU = new FaultIorU(1, new List<AnalogChannel>());
        }

        /// <summary>
        /// Каналы тока и напряжения берутся из каналов группы gr.
        /// </summary>
        public Fault(Info retom, VirtualAnalogOutputInfo gr)
        {
            // IndexOf gives -1 if the group is not in the device's group list.
            Index = retom.VirtualAnalogOutputGroups.IndexOf(gr);
            IsEqualsIUFaults = true;
            var currents = new List<AnalogChannel>();
            var voltages = new List<AnalogChannel>();
            foreach (AnalogOutputInfo ch in gr)
            {
                var ach = new AnalogChannel(ch, BaseAnalogChannel.ChanelIndex(retom, ch));
                // Any source type other than Voltage is treated as current.
                if (ch.SourceType == SourceTypeEnum.Voltage)
                    voltages.Add(ach);
                else
                    currents.Add(ach);
            }
            FaultI = new FaultIorU(0, currents);
            FaultU = new FaultIorU(1, voltages);
        }

        public Fault(XElement el, Info retom, VirtualAnalogOutputInfo gr) : this(retom, gr)
        {
            // The group supplies the channels first, then the XML overrides the parameters. The
            // load result is ignored, so a bad element leaves the values built from the group.
            LoadFromXElement(el);
        }

        public Fault(Fault val)
        {
            Index = val.Index;
            IsEqualsIUFaults = val.IsEqualsIUFaults;
            // Both parts are rebuilt as new objects through the FaultIorU copy constructor.
            FaultI = new FaultIorU(val.FaultI);
            FaultU = new FaultIorU(val.FaultU);
        }

        public int Index { get; set; }
        /// <summary>
        /// Одинаковый тип аварии для тока и напряжения
        /// </summary>
        public bool IsEqualsIUFaults { get; set; }
        public FaultIorU FaultI { get; set; }
        public FaultIorU FaultU { get; set; }

        /// <summary>
        /// Каналы тока, затем напряжения
        /// </summary>
        public List<AnalogChannel> Channels
        {
            // A new list is built on each call, so adding to it does not change the parts, though
            // the channel objects are shared.
            get { return FaultI.Channels.Concat(FaultU.Channels).ToList(); }
        }

        public void CalcChannelValues()
        {
            FaultI.CalcChannelValues();
            FaultU.CalcChannelValues();
        }

        public XElement GetXElement
        {
            get
            {
                try
                {
                    return new XElement("Fault",
                        new XAttribute("Index", Index.ToString()),
                        new XAttribute("EqualsIUFaults", IsEqualsIUFaults.ToString()),
                        FaultI.GetXElement,
                        FaultU.GetXElement);
                }
                catch (Exception ex)
                {
                    Logging.LogWriteException(ex);
                    return null;
                }
            }
        }

        /// <summary>
        /// FaultIU с ChannelType 0 читается в ток, остальные - в напряжение; каналы группы
        /// сохраняются.
        /// </summary>
        public bool LoadFromXElement(XElement el)
        {
            try
            {
                if (el == null || el.Name != "Fault") return false;
                bool bVal;
                XAttribute attr = el.Attribute("EqualsIUFaults");
                // A missing or unparsable attribute gives true; only a parsed "False" gives false.
                IsEqualsIUFaults = attr == null || !bool.TryParse(attr.Value, out bVal) || bVal;
                foreach (XElement itm in el.Elements("FaultIU"))
                {
                    var chType = itm.Attribute("ChannelType");
                    // Only the exact text "0" routes to the current part; a missing ChannelType
                    // routes to voltage.
                    if (chType != null && chType.Value == "0")
                        FaultI.LoadFromXElement(itm);
                    else
                        FaultU.LoadFromXElement(itm);
                }
                return true;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return false;
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (!(obj is Fault)) return false;
            // Index is not compared, so faults of different groups with equal parameters compare
            // equal.
            if (((Fault)obj).IsEqualsIUFaults != IsEqualsIUFaults) return false;
            if (((Fault)obj).FaultI != FaultI) return false;
            if (((Fault)obj).FaultU != FaultU) return false;
            return true;
        }
        public override int GetHashCode() { return base.GetHashCode(); }
    }
}

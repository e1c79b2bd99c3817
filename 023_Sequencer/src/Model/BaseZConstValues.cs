/*
 * Abstract container for the constant-impedance modes, with one BaseZConst per output group and a
 * merged channel list sorted by global channel index. Subclasses build or load ZList, and
 * InitializeAnalogChannels must run afterwards so Channels reflects it. Calculation and process
 * parameter updates are passed on to each element. Saving writes one "Outputs" element carrying
 * the mode code and each element's own XML. The device form instead walks the device's enabled
 * virtual outputs and writes the matching channel for each.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;
using QuaneDor.Info;
using RetBase.Log;

namespace Sequencer.Model
{
    /// <summary>
    /// Общая часть значений режимов постоянного сопротивления: по элементу на каждую включённую
    /// группу выходов и общий список их каналов. Сохраняется элементом "Outputs" с DataType режима.
    /// </summary>
    public abstract class BaseZConstValues
    {
        public Info Retom { get; set; }
        /// <summary>
        /// Тип данных (код режима) в элементе "Outputs"
        /// </summary>
        public int OutputsDataType { get; set; }
        public List<BaseZConst> ZList { get; set; }
        public List<AnalogChannel> Channels { get; set; }

        public abstract void CreateZList(Info retom);
        protected abstract bool LoadZList(XElement el, Info retom);
        public abstract void SetDefaultValues();
        public abstract void SetDefaultValues(Info retom);

        protected void InitializeAnalogChannels()
        {
            // ZList must be non-null here. Retom is taken from the first element only when it is
            // not already set.
            if (Retom == null && ZList.Count > 0) Retom = ZList[0].Retom;
            Channels = new List<AnalogChannel>();
            foreach (var z in ZList)
            {
                if (z.Channels != null)
                    Channels.AddRange(z.Channels);
            }
            // Sorting by global index puts channels in virtual output order, whatever the group
            // order is.
            Channels = Channels.OrderBy(ch => ch.Index).ToList();
        }

        public void CalcAnalogChannels()
        {
            foreach (var z in ZList)
            {
                z.CalcChannelValues();
            }
        }

        public void SetProcessParams(ProcessParameters procParams)
        {
            foreach (var z in ZList)
            {
                z.SetProcessParams(procParams);
            }
        }

        public XElement GetXElement
        {
            get
            {
                try
                {
                    // A null or empty list gives null, not an empty "Outputs" element.
                    if (ZList == null || ZList.Count < 1) return null;
                    var el = new XElement("Outputs", new XAttribute("DataType", OutputsDataType.ToString()));
                    foreach (var z in ZList)
                    {
                        // XElement.Add ignores a null child, so an element whose own XML failed is
                        // left out silently.
                        el.Add(z.GetXElement);
                    }
                    return el;
                }
                catch (Exception ex)
                {
                    Logging.LogWriteException(ex);
                    return null;
                }
            }
        }

        public XElement GetRetomXElement(Retom retom)
        {
            try
            {
                var el = new XElement("Outputs");
                // With no device or no channels the method returns null, and the element created
                // above is discarded.
                if (retom == null || Channels == null || Channels.Count < 1) return null;
                // The output list comes from the Retom property, while the retom argument only
                // filters outputs by device membership and enabled state.
                foreach (AnalogOutputInfo vCh in Retom.VirtualAnalogOutputChanels.Where(ch => ch.IsContainsRetomAndEnabled(retom)))
                {
                    // Channels are matched by global index, and only the first match is written.
                    var chs = Channels.Where(c => c.Index == Retom.VirtualAnalogOutputChanels.IndexOf(vCh)).ToList();
                    if (chs.Count > 0)
                        el.Add(chs.First().GetRetomXElementForChannelInfo(retom, vCh));
                }
                return el;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return null;
            }
        }

        public bool LoadFromXElement(XElement el, Info retom)
        {
            try
            {
                Retom = retom;
                // A missing or wrongly named element resets the values to defaults and returns
                // false, the same as the exception path.
                if (el == null || el.Name != "Outputs")
                {
                    SetDefaultValues(retom);
                    return false;
                }
                return LoadZList(el, retom);
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                SetDefaultValues(retom);
                return false;
            }
        }

        public List<List<PointF>> GetSamples(double tMax, double tOffset = 0, double sampleRate = -1)
        {
            try
            {
                // Samples come from the merged channel list; errors are logged and give null.
                return new IndependetValues(Retom, Channels).GetSamples(tMax, tOffset, sampleRate);
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return null;
            }
        }

        protected bool IsEqualsLists(List<BaseZConst> list1, List<BaseZConst> list2)
        {
            // Two null lists are equal. Otherwise elements are compared pairwise in order, so [A,
            // B] and [B, A] differ.
            if (ReferenceEquals(list1, null) && ReferenceEquals(list2, null)) return true;
            if (ReferenceEquals(list1, null) || ReferenceEquals(list2, null)) return false;
            if (list1.Count != list2.Count) return false;
            for (int i = 0; i < list1.Count; i++)
            {
                if (!list1[i].Equals(list2[i])) return false;
            }
            return true;
        }

        public override bool Equals(object obj)
        {
            // Object equality here is by reference unless a subclass overrides it.
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}

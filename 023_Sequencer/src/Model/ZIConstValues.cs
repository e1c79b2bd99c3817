/*
 * Keeps one ZIConst per enabled virtual analog output group and gathers their channels. Building
 * from the device info, or reloading from XML, fills the list in group order and then runs
 * InitializeAnalogChannels followed by CalcAnalogChannels. XML entries are matched to enabled
 * groups by position. When the element count does not match, or the load throws, the list is
 * rebuilt with default settings. The copy constructor rebuilds each entry and sorts the combined
 * channels by Index, and equality depends only on the lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using RetBase.Log;
using QuaneDor.Info;
using QuaneDor.Info.Base;

namespace Sequencer.Model
{
    /// <summary>
    /// Значения параметров схемы по току перемещения
    /// </summary>
    public class ZIConstValues : BaseZConstValues
    {
        #region Конструкторы        
        /// <summary>
        /// Uses the info object returned by Info.GetInfo().
        /// </summary>
        public ZIConstValues()
            : this(Info.GetInfo()) { }

        /// <summary>
        /// Конструктор копирования
        /// </summary>
        public ZIConstValues(ZIConstValues val)
        {
            // The output type tag marks this bank as ZIConst.
            OutputsDataType = (int)emBankType.ZIConst;
            Retom = val.Retom;
            ZList = new List<BaseZConst>();
            var channels = new List<AnalogChannel>();
            foreach (var dScheme in val.ZList)
            {
                // Each entry is rebuilt through the ZIConst copy constructor, which recomputes its
                // range; the entry's channels are then collected for the combined list.
                var tmp = new ZIConst(dScheme as ZIConst);
                ZList.Add(tmp);
                channels.AddRange(tmp.Channels);
            }
            CalcAnalogChannels();
            // Sorting by Index makes the flattened list follow channel numbering rather than the
            // order of the groups.
            Channels = channels.OrderBy(ch => ch.Index).ToList();
        }

        public ZIConstValues(Info retom)
        {
            try
            {
                OutputsDataType = (int)emBankType.ZIConst;
                // With null info the list stays unset and no channels are calculated.
                if (retom == null) return;
                CreateZList(retom);
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
            }
        }

        public override void CreateZList(Info retom)
        {
            ZList = new List<BaseZConst>();
            // Disabled groups are skipped, and each entry starts with the group-bound defaults.
            foreach (var gr in retom.VirtualAnalogOutputGroups.Where(vGr => vGr.IsEnabled == true))
                ZList.Add(new ZIConst(retom, gr));

            // Channel setup runs only once the list is complete, with initialization before
            // calculation.
            InitializeAnalogChannels();
            CalcAnalogChannels();
        }

        protected override bool LoadZList(XElement el, Info retom)
        {
            try
            {
                // The list is emptied before any check, so an early false return leaves an empty
                // list rather than earlier entries.
                if (ZList == null) ZList = new List<BaseZConst>();
                if (ZList.Count > 0) ZList.Clear();

                if (el == null || retom == null || retom.VirtualAnalogOutputGroups == null) return false;
                var groups = retom.VirtualAnalogOutputGroups.Where(vGr => vGr.IsEnabled == true).ToList();
                // When no groups are enabled, the method returns false with an empty list and does
                // not apply defaults.
                if (groups.Count < 1) return false;

                var zNodes = el.Elements("ZIConst").ToList();
                // A count mismatch, for example three enabled groups but two ZIConst elements,
                // rebuilds the list with defaults and reports false.
                if (zNodes == null || zNodes.Count != groups.Count)
                {
                    SetDefaultValues(retom);
                    return false;
                }

                // The i-th element is bound to the i-th enabled group, so the XML order must
                // follow the group order.
                for (var i = 0; i < zNodes.Count(); i++) ZList.Add(new ZIConst(zNodes[i], retom, groups[i]));

                InitializeAnalogChannels();
                CalcAnalogChannels();

                return true;
            }
            catch (Exception e)
            {
                Logging.LogWriteException(e);
                // A failure during parsing also falls back to a default list built from the info.
                SetDefaultValues(retom);
                return false;
            }
        }

        public override void SetDefaultValues()
        {
            // Resets the existing entries in place; ranges and channel values are not recalculated
            // here.
            foreach (var dScheme in ZList)
            {
                dScheme._faultType = (int)emFaultType.ABC;
                dScheme._iTest = 1.0;
                dScheme._zTestAmp = 1.0;
                dScheme._zTestAngle = 0.0;
            }
        }

        public override void SetDefaultValues(Info retom)
        {
            // Rebuilds the list first so the entries match the groups enabled now, then sets each
            // to ABC, current 1.0, amplitude 1.0 and angle 0.
            CreateZList(retom);
            foreach (var dScheme in ZList)
            {
                dScheme._faultType = (int)emFaultType.ABC;
                dScheme._iTest = 1.0;
                dScheme._zTestAmp = 1.0;
                dScheme._zTestAngle = 0.0;
            }
        }
        #endregion

        #region Методы
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (!(obj is ZIConstValues)) return false;
            // Only the Z lists are compared; the channel lists and the output type are not.
            return IsEqualsLists(((ZIConstValues)obj).ZList, ZList);
        }

        public static bool operator ==(ZIConstValues val1, ZIConstValues val2)
        {
            if (ReferenceEquals(val1, null) && ReferenceEquals(val2, null) || ReferenceEquals(val1, val2)) return true;

            return !ReferenceEquals(val1, null) && val1.Equals(val2);
        }

        public static bool operator !=(ZIConstValues val1, ZIConstValues val2)
        {
            if (ReferenceEquals(val1, null) && ReferenceEquals(val2, null)) return false;

            return ReferenceEquals(val1, null) || !val1.Equals(val2);
        }
        #endregion
    }
}

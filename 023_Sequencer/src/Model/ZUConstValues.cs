/*
 * Keeps one ZUConst per enabled virtual analog output group and gathers their channels. The list
 * is built from the device info or reloaded from XML, pairing each element with an enabled group
 * by position. After either path, InitializeAnalogChannels and then CalcAnalogChannels run. A
 * mismatched element count or a thrown exception replaces the list with defaults. The copy
 * constructor rebuilds every entry and orders the merged channels by Index, and the two
 * SetDefaultValues overloads either reset the entries in place or rebuild them first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RetBase.Log;
using System.Xml.Linq;
using QuaneDor.Info;
using QuaneDor.Info.Base;

namespace Sequencer.Model
{
    /// <summary>
    /// Значения параметров схемы по напряжению перемещения
    /// </summary>
    public class ZUConstValues : BaseZConstValues
    {
        #region Конструкторы        
        /// <summary>
        /// Uses the info object returned by Info.GetInfo().
        /// </summary>
        public ZUConstValues()
            : this(Info.GetInfo()) { }

        /// <summary>
        /// Конструктор копирования
        /// </summary>
        public ZUConstValues(ZUConstValues val)
        {
            // The output type tag marks this bank as ZUConst.
            OutputsDataType = (int)emBankType.ZUConst;
            Retom = val.Retom;
            ZList = new List<BaseZConst>();
            var channels = new List<AnalogChannel>();
            foreach (var dScheme in val.ZList)
            {
                // Each entry is rebuilt through the ZUConst copy constructor, which recomputes its
                // range; its channels are added to the merged list.
                var tmp = new ZUConst(dScheme as ZUConst);
                ZList.Add(tmp);
                channels.AddRange(tmp.Channels);
            }
            CalcAnalogChannels();
            // Sorting by Index makes the merged list follow channel numbering rather than the
            // order of the groups.
            Channels = channels.OrderBy(ch => ch.Index).ToList();
        }

        public ZUConstValues(Info retom)
        {
            try
            {
                OutputsDataType = (int)emBankType.ZUConst;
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
            // Disabled groups get no entry, and each new entry starts with the group-bound
            // defaults.
            foreach (var gr in retom.VirtualAnalogOutputGroups.Where(vGr => vGr.IsEnabled == true))
                ZList.Add(new ZUConst(retom, gr));

            // Channels are initialized and then calculated once every entry exists.
            InitializeAnalogChannels();
            CalcAnalogChannels();
        }

        protected override bool LoadZList(XElement el, Info retom)
        {
            try
            {
                // The list is cleared first, so any early false return leaves it empty rather than
                // holding earlier entries.
                if (ZList == null) ZList = new List<BaseZConst>();
                if (ZList.Count > 0) ZList.Clear();

                if (el == null || retom == null || retom.VirtualAnalogOutputGroups == null) return false;
                var groups = retom.VirtualAnalogOutputGroups.Where(vGr => vGr.IsEnabled == true).ToList();
                // When no groups are enabled, the method returns false and applies no defaults.
                if (groups.Count < 1) return false;

                var zNodes = el.Elements("ZUConst").ToList();
                // For example, two enabled groups but three ZUConst elements rebuild the list with
                // defaults and report false.
                if (zNodes == null || zNodes.Count != groups.Count)
                {
                    SetDefaultValues(retom);
                    return false;
                }

                // Element i goes to enabled group i, so the XML order must follow the group order.
                for (var i = 0; i < zNodes.Count(); i++) ZList.Add(new ZUConst(zNodes[i], retom, groups[i]));

                InitializeAnalogChannels();
                CalcAnalogChannels();

                return true;
            }
            catch (Exception e)
            {
                Logging.LogWriteException(e);
                // A failure while parsing also falls back to a default list built from the info.
                SetDefaultValues(retom);
                return false;
            }
        }

        public override void SetDefaultValues()
        {
            // Resets the current entries in place; ranges and channel values are not recalculated.
            foreach (var dScheme in ZList)
            {
                dScheme._faultType = (int)emFaultType.ABC;
                dScheme._uTest = 1.0;
                dScheme._zTestAmp = 1.0;
                dScheme._zTestAngle = 0.0;
            }
        }

        public override void SetDefaultValues(Info retom)
        {
            // Rebuilds the list from the info first, then sets each entry to ABC, voltage 1.0,
            // amplitude 1.0 and angle 0.
            CreateZList(retom);
            foreach (var dScheme in ZList)
            {
                dScheme._faultType = (int)emFaultType.ABC;
                dScheme._uTest = 1.0;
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
            if (!(obj is ZUConstValues)) return false;
            // Only the Z lists are compared; the channel lists and the output type are not.
            return IsEqualsLists(((ZUConstValues)obj).ZList, ZList);
        }

        public static bool operator ==(ZUConstValues val1, ZUConstValues val2)
        {
            if (ReferenceEquals(val1, null) && ReferenceEquals(val2, null) || ReferenceEquals(val1, val2)) return true;

            return !ReferenceEquals(val1, null) && val1.Equals(val2);
        }

        public static bool operator !=(ZUConstValues val1, ZUConstValues val2)
        {
            if (ReferenceEquals(val1, null) && ReferenceEquals(val2, null)) return false;

            return ReferenceEquals(val1, null) || !val1.Equals(val2);
        }
        #endregion
    }
}

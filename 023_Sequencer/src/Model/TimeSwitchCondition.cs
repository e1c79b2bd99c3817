/*
 * Describes a bank-switch condition of type 0 that needs no data beyond the base condition, so it
 * saves and loads through the base alone and, when built for a device, always marks itself enabled
 * first.
 */
using System;
using System.Xml.Linq;

using RetBase.NotifyPropertyChanged;
using RetBase.Log;
using QuaneDor.Info;
using QuaneDor.Info.Base;

namespace Sequencer.Model
{
    public class TimeSwitchCondition : BaseSwitchCondition, ISerializable
    {
        public TimeSwitchCondition(int nextBankIndex = 1)
            : base(nextBankIndex)
        {
        }

        public TimeSwitchCondition(bool enabled, int index, int nextBankIndex)
            : this(nextBankIndex)
        {
            IsEnabled = enabled;
            Index = index;
            Type = 0;
            Name = ConditionName(Type);
        }

        public TimeSwitchCondition(TimeSwitchCondition val)
            : base(val)
        {
        }

        public TimeSwitchCondition(XElement el)
            : this(1)
        {
            LoadFromXElement(el);
        }

        public XElement GetXElement
        {
            get { return GetBaseSwitchXElement; }
        }

        /// <summary>
        /// Sets IsEnabled to true on this object before building the element, so the change
        /// persists after the call.
        /// </summary>
        public override XElement GetRetomXElement(Retom retom)
        {
            IsEnabled = true;

            return base.GetRetomXElement(retom);
        }
    }
}

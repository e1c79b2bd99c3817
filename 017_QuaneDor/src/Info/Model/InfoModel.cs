/*
 * Keeps the configuration's shared state: flat lists of virtual channels, the working and
 * associated devices, oscilloscope and master/slave sync settings, and per-type lists of channel
 * groups. The constructor creates only the four group lists. The channel lists and device
 * collections stay null until they are assigned. GetRetom searches the assigned device
 * collections, skipping null collections and null entries, and falls back to the static Retoms
 * lookup otherwise.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using RetBase.NotifyPropertyChanged;
using QuaneDor.Info.Base;

namespace QuaneDor.Info.Model
{
    /// <summary>
    /// Модель конфигурации: списки виртуальных каналов и их групп, рабочие и ассоциированные
    /// устройства, общие настройки осциллографа и синхронизации
    /// </summary>
    public class InfoModel : IInfo
    {
        /// <summary>
        /// The group lists are observable and exist from construction.
        /// InfoModelGroupsExtension.Groups fills them from the flat channel lists and keeps them in
        /// step with later list changes.
        /// </summary>
        public InfoModel()
        {
            VirtualAnalogOutputGroups = new ObservableCollectionEx<VirtualAnalogOutputInfo>();
            VirtualAnalogInputGroups = new ObservableCollectionEx<VirtualAnalogInputInfo>();
            VirtualDigitalInputGroups = new ObservableCollectionEx<VirtualDigitalInputInfo>();
            VirtualDigitalOutputGroups = new ObservableCollectionEx<VirtualDigitalOutputInfo>();
        }

        public IList<AnalogOutputInfo> VirtualAnalogOutputChanels { get; set; }
        public IList<AnalogInputInfo> VirtualAnalogInputChanels { get; set; }
        public IList<DigitalInputInfo> VirtualDigitalInputs { get; set; }
        public IList<DigitalOutputInfo> VirtualDigitalOutputs { get; set; }
        public IList<AnalogOutputInfo> VirtualAuxDCChanels { get; set; }

        public RetomCollection WorkingRetoms { get; set; }
        public RetomCollection AssociatedRetoms { get; set; }
        /// <summary>
        /// The interface members hand out the typed collections as IList&lt;Retom&gt;. They return
        /// null while the public properties are unassigned.
        /// </summary>
        IList<Retom> IInfo.WorkingRetoms { get { return WorkingRetoms; } }
        IList<Retom> IInfo.AssociatedRetoms { get { return AssociatedRetoms; } }

        public IList<VirtualAnalogOutputInfo> VirtualAnalogOutputGroups { get; private set; }
        public IList<VirtualAnalogInputInfo> VirtualAnalogInputGroups { get; private set; }
        public IList<VirtualDigitalInputInfo> VirtualDigitalInputGroups { get; private set; }
        public IList<VirtualDigitalOutputInfo> VirtualDigitalOutputGroups { get; private set; }

        public bool? IsOscilloscopeOn { get; set; }
        public double OscilloscopeTime { get; set; }
        public bool IsEnabledMasterSlaveSync { get; set; }
        public Retom Master { get; set; }
        public bool IsGroupDigitalInputs { get; set; }
        public bool IsDemoMode { get; set; }

        /// <summary>
        /// This is read from the static Retoms class on each call, not from this model's own
        /// collections.
        /// </summary>
        public IList<Retom> RetomsDefaultList
        {
            get { return Retoms.RetomsList; }
        }

        /// <summary>
        /// Устройство заданного типа и номера: из рабочих, затем из ассоциированных, иначе шаблон
        /// </summary>
        public Retom GetRetom(RetomTypeEnum type, int RetomSN)
        {
            // Working devices come first, so a match there wins over an associated device with the
            // same type and number. A null collection counts as empty. For example, with
            // WorkingRetoms null and an associated Retom61 number 1500, GetRetom(Retom61, 1500)
            // returns that associated instance.
            IEnumerable<Retom> all = (WorkingRetoms ?? Enumerable.Empty<Retom>()).Concat(AssociatedRetoms ?? Enumerable.Empty<Retom>());
            return all.FirstOrDefault(x => x != null && x.Type == type && x.RetomSN == RetomSN) ?? Retoms.GetRetom(type, RetomSN);
        }
    }
}

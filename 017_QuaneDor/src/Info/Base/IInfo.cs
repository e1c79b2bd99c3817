/*
 * Describes a whole test setup: lists of virtual channels and their groups, working and associated
 * devices, oscilloscope state, master-slave sync and a lookup of a device by type and serial
 * number. Every list has only a getter, so a caller can change a list through its own members but
 * cannot replace it.
 */
using System;
using System.Collections.Generic;

namespace QuaneDor.Info.Base
{
    public interface IInfo
    {
        IList<AnalogOutputInfo> VirtualAnalogOutputChanels { get; }
        IList<AnalogInputInfo> VirtualAnalogInputChanels { get; }
        IList<DigitalInputInfo> VirtualDigitalInputs { get; }
        IList<DigitalOutputInfo> VirtualDigitalOutputs { get; }
        IList<AnalogOutputInfo> VirtualAuxDCChanels { get; }

        IList<Retom> WorkingRetoms { get; }
        IList<Retom> AssociatedRetoms { get; }

        IList<VirtualAnalogOutputInfo> VirtualAnalogOutputGroups { get; }
        IList<VirtualAnalogInputInfo> VirtualAnalogInputGroups { get; }
        IList<VirtualDigitalInputInfo> VirtualDigitalInputGroups { get; }
        IList<VirtualDigitalOutputInfo> VirtualDigitalOutputGroups { get; }

        /// <summary>
        ///  статус осциллографа
        /// </summary>
        Nullable<bool> IsOscilloscopeOn { get; set; }
        double OscilloscopeTime { get; set; }
        /// <summary>
        /// вкл/выкл асинхронного pv
        /// </summary>
        bool IsEnabledMasterSlaveSync { get; set; }
        /// <summary>
        /// ретом задающий асиннхронный сигнал
        /// </summary>
        Retom Master { get; set; }
        /// <summary>
        /// группировка дискретных охватов
        /// </summary>
        bool IsGroupDigitalInputs { get; set; }

        IList<Retom> RetomsDefaultList { get; }

        /// <summary>
        /// GetRetom looks a device up by model type and serial number.
        /// </summary>
        Retom GetRetom(RetomTypeEnum type, int RetomSN);
    }
}

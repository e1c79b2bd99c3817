/*
 * Flags naming what changed in a setup, with one bit per collection or value kind. Composite
 * members OR related bits together so that a handler can test a whole category at once.
 */
using System;

namespace QuaneDor.Info.Base
{
    [Flags]
    public enum InfoChangeEventEnum
    {
        /// <summary>
        /// NA is 0 and means no change. No member uses bit 0x0100.
        /// </summary>
        NA                              = 0x0000,
        AnalogOutputsCollectionChange   = 0x0001,
        AnalogInputsCollectionChange    = 0x0002,
        DigitalOutputsCollectionChange  = 0x0004,
        DigitalInputsCollectionChange   = 0x0008,
        AuxDCCollectionChange           = 0x0010,
        WorkingRetomsCollectionChange   = 0x0020,
        WorkingRetomPropertyChange      = 0x0040,
        AssociatedRetomsCollectionChange= 0x0080,
        AnalogOutputValueChange         = 0x0200,
        AnalogInputValueChange          = 0x0400,
        DigitalOutputValueChange        = 0x0800,
        DigitalInputValueChange         = 0x1000,
        AuxDCValueChange                = 0x2000,

        Child                           = 0x4000,
        VirtualAnalogOutputsCollectionChange  = 0x8000,
        VirtualAnalogInputsCollectionChange   = 0x10000,
        VirtualDigitalOutputsCollectionChange = 0x20000,
        VirtualDigitalInputsCollectionChange  = 0x40000,
        AddAnalogOutputsCollectionChange      = 0x80000,
        AddAnalogInputsCollectionChange       = 0x100000,
        AddDigitalOutputsCollectionChange     = 0x200000,
        AddDigitalInputsCollectionChange      = 0x400000,
        Settings                        = 0x800000,
        PowerSynchronization            = 0x1000000,
        ChangeHardwareState             = 0x2000000,
        InfoChanged                     = 0x4000000,
        RowRemoved                      = 0x8000000,

        /// <summary>
        /// ValueChange is 0x3E00, the five value bits together. WorkingRetoms is only another name
        /// for WorkingRetomPropertyChange (0x40), and WorkingRetomsChangeEvent is 0x20 | 0x40 =
        /// 0x60.
        /// </summary>
        ValueChange                     = AnalogOutputValueChange | AnalogInputValueChange | DigitalOutputValueChange | DigitalInputValueChange | AuxDCValueChange,
        WorkingRetoms                   = WorkingRetomPropertyChange,
        WorkingRetomsChangeEvent        = WorkingRetomsCollectionChange | WorkingRetomPropertyChange,
        /// <summary>
        /// Each category mask joins the collection, value, virtual and add bits of one channel
        /// kind, e.g. OuputChangeEvent = 0x1 | 0x200 | 0x8000 | 0x80000 = 0x88201. Use (e &amp;
        /// OuputChangeEvent) != 0 to catch any of these bits; HasFlag(OuputChangeEvent) is true
        /// only when all four are set.
        /// </summary>
        OuputChangeEvent                = AnalogOutputsCollectionChange | AnalogOutputValueChange | VirtualAnalogOutputsCollectionChange | AddAnalogOutputsCollectionChange,
        InputChangeEvent                = AnalogInputsCollectionChange | AnalogInputValueChange | VirtualAnalogInputsCollectionChange | AddAnalogInputsCollectionChange,
        DigitalOutputEvent              = DigitalOutputsCollectionChange | DigitalOutputValueChange | VirtualDigitalOutputsCollectionChange | AddDigitalOutputsCollectionChange,
        /// <summary>
        /// AuxDCValueChange falls only under ValueChange, and AuxDCCollectionChange belongs to no
        /// composite member.
        /// </summary>
        DigitalInputEvent               = DigitalInputsCollectionChange | DigitalInputValueChange | VirtualDigitalInputsCollectionChange | AddDigitalInputsCollectionChange,
    }
}

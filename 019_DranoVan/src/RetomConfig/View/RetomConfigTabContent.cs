/*
 * Flag set that picks which Retom configuration tabs are shown, one bit per tab, so tabs combine
 * with a bitwise OR.
 */
using System;

namespace DranoVan.RetomConfig.View
{
    [Flags]
    public enum RetomConfigTabContent
    {
        RetomFinder = 0x01,
        RetomConfig = 0x02,
        AnalogOutputsConfig = 0x04,
        AnalogInputsConfig = 0x08,
        DigitalOutputsConfig = 0x10,
        DigitalInputsConfig = 0x20,
        AuxDCConfig = 0x40,
        /// <summary>
        /// All sets the low eight bits: the seven tab bits from 0x01 to 0x40, plus 0x80, which no
        /// tab uses.
        /// </summary>
        All = 0xFF,

        // Names the programs and widgets use for the same tabs.
        Fastening = AuxDCConfig,
        /// <summary>
        /// Oscillograph and Analog share the analog-inputs bit, so testing one of them also matches
        /// the other.
        /// </summary>
        Oscillograph = AnalogInputsConfig,
        Analog = AnalogInputsConfig,
        DiscreteInputsTab = DigitalInputsConfig,
        DiscreteOutputsTab = DigitalOutputsConfig
    }
}

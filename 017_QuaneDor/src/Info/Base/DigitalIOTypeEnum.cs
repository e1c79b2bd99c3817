using System;
using System.Linq;

namespace QuaneDor.Info.Base
{
    /// <summary>
    /// Digital channel kinds; values can be combined because this is a flags enum.
    /// </summary>
    [Flags]
    public enum DigitalIOTypeEnum
    {
        None = 0,
        /// <summary>
        /// Real relay
        /// </summary>
        Relay = 1,
        Fast = 2,
        /// <summary>
        /// Virtual Digital Channel
        /// From DriverRetomServer
        /// from Driver.v2
        /// </summary>
        Virtual = 4,
        Ret6432 = 8,
        Ret61850 = 16,
        Retom61850 = 32,
        // IEC 61850 (GOOSE) point kinds that 019's channel lists use.
        SP = 64,
        DP = 128,
        SAT = 256,
    }
}

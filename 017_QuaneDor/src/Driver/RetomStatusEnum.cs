/*
 * Holds the driver's status bits as a flags enum, plus two small structs of bool fields for power
 * and connection conditions.
 */
using QuaneDor.Info;
using QuaneDor.Info.Base;
using System;

namespace QuaneDor.Driver
{
    /// <summary>
    /// Opposite states such as Connected and Disconnected, or PowerOn and PowerOff, occupy separate
    /// bits, so a value can carry both or neither. NotConnected is 0, so HasFlag(NotConnected) is
    /// true for every value.
    /// </summary>
    [Flags]
    public enum RetomStatusEnum
    {
        NotConnected = 0x00000000,
        Connected = 0x00000001,
        Disconnected = 0x00000002,
        PowerOn = 0x00000004,
        PowerOff = 0x00000008,
        /// <summary>
        /// Таймер запущен
        /// </summary>
        Started = 0x00000010,
        /// <summary>
        /// Таймер остановлен
        /// </summary>
        Stoped = 0x00000020,
        /// <summary>
        /// Режим ОТЛАДКИ включен
        /// </summary>
        DemoModeOn = 0x00000040,
        /// <summary>
        /// Режим ОТЛАДКИ выключен
        /// </summary>
        DemoModeOff = 0x00000080,
        Fault = 0x00000100,
        PoolIsEmpty = 0x00000200,
        PoolIsFull = 0x00000400,
        RetomAnalogInputStatusChange = 0x00000800,
        RetomAnalogOutputStatusChange = 0x00001000,
        RetomAnalogAuxDCStatusChange = 0x00002000,
        WatchDog_Start = 0x00004000,
        WatchDog_Stop = 0x00008000,
        WatchDog_TimeOut = 0x00010000,
        InitSucces = 0x00020000,
        InitFailled = 0x00040000,
        Opened = 0x00080000,
        Closed = 0x00100000,
        // Name the aux DC widget (016) uses.
        Connect = Connected,
    }

    /// <summary>
    /// All fields default to false, so a fresh power_st reports no condition.
    /// </summary>
    public struct power_st
    {
        public bool AuxDC;
        public bool Shutdown;
        public bool Overheat;
        public bool Over14A;
        public bool Over20A;
        public bool RedButton;
    };

    public struct connect_st
    {
        public bool TimeOut;
    };
}

/*
 * Declares the command surface and the event set of one device driver. It covers connecting,
 * powering, loading bank strings and settings, starting and stopping, firmware and special-program
 * calls. Thirteen events report state changes, faults, ADC data, digital I/O changes and progress
 * back to subscribers. Most commands return bool and come in pairs: one plain form and one that
 * also takes a postCommandAction. A few queries return their data directly instead. IsConnected,
 * IsPowerOn, IsStarted and IsFault are read-only, while IsDemoMode and IsAllowCurrentOverload can
 * be set by the caller.
 */
using QuaneDor.Info;
using QuaneDor.Info.Base;
using System;

namespace QuaneDor.Driver
{
    public interface IDriver
    {
        event EventHandler<RetomEventArgs> RetomEvent;
        /// <summary>
        /// StartEvent and StopEvent share RetomStartStopEventArgs, and StateRetom and
        /// MasterSlaveSyncEvent share RetomStateArgs, so a handler attached to both members of a
        /// pair cannot tell them apart by argument type alone.
        /// </summary>
        event EventHandler<RetomStartStopEventArgs> StartEvent;
        event EventHandler<RetomStartStopEventArgs> StopEvent;
        event EventHandler<RetomADCEventArgs> ADCEvent;
        event EventHandler<RetomFaultArgs> RetomFaults;
        event EventHandler<RetomStateArgs> StateRetom;
        event EventHandler<RetomEventResultArgs> EventResult;
        event EventHandler<DigitalInputEventArg> ChangeDigitalInput;
        event EventHandler<DigitalOutputEventArg> ChangeDigitalOutput;
        event EventHandler<ChangeCurrentBankEventArgs> CurrentBankChangeEvent;
        event EventHandler<RetomStateArgs> MasterSlaveSyncEvent;
        event EventHandler<ProgressChangedEventArgs> ProgressChanged;
        event EventHandler<EventStateRetomArgs> EventStateRetom;
        
        bool IsConnected { get; }
        bool IsPowerOn { get; }
        bool IsStarted { get; }
        bool IsFault { get;}
        bool IsDemoMode { get; set; }
        bool IsAllowCurrentOverload { get; set; }

        /// <summary>
        /// The address type is nested in RetomDriver, so a caller needs that class to build one.
        /// </summary>
        bool Connect(RetomDriver.sRetomAddress address);
        bool Connect(RetomDriver.sRetomAddress address, Action postCommandAction);
        bool Disconnect();
        bool Disconnect(Action postCommandAction);
        bool PowerOn();
        bool PowerOn(Action postCommandAction);
        bool PowerOff();
        bool PowerOff(Action postCommandAction);
        /// <summary>
        /// Unlike the other commands, SendTestObject has no overload without a callback, and its
        /// callback receives a String.
        /// </summary>
        bool SendTestObject(String sQuery, Action<String> postCommandAction);
        bool SendManualBanks(string sQuery);
        bool SendManualBanks(string sQuery, Action postCommandAction);
        bool SendSequencerBanks(bool bNewData, string banks);
        bool SendSequencerBanks(bool bNewData, string banks, Action postCommandAction);
        bool SendSequencerBanks_Programm(bool bNewData, string banks);
        bool SendSequencerBanks_Programm(bool bNewData, string banks, Action postCommandAction);
        bool SendSequencerBanks_Start();
        bool SendSequencerBanks_Start(Action postCommandAction);
        bool StopProcess();
        bool StopProcess(Action postCommandAction);
        bool SetADCSettings(OscilloscopeSettingsStructure settings);
        bool SetADCSettings(OscilloscopeSettingsStructure settings, Action postCommandAction);
        bool SetAuxDCSettings(bool bEnable, double dU);
        bool SetAuxDCSettings(bool bEnable, double dU, Action postCommandAction);
        bool SetPowerSynchronization(bool IsSynchronizationOn);
        bool SetPowerSynchronization(bool IsSynchronizationOn, Action postCommandAction);
        bool SetInContactSynchronization(bool isSynchronizationOn, int inContactIndex);
        bool SetInContactSynchronization(bool isSynchronizationOn, int inContactIndex, Action postCommandAction);
        bool SetWorkWithoutFaults(bool bDisableAllAvary, bool bDisableAvaryI_notConnect);
        bool SetWorkWithoutFaults(bool bDisableAllAvary, bool bDisableAvaryI_notConnect, Action postCommandAction);
        bool OutRetomStringCommand(String command);
        bool OutRetomStringCommand(String command, Action postCommandAction);
        bool SetSyncMasterSlave(Byte mode);
        bool SetSyncMasterSlave(Byte mode, Action postCommandAction);

        /// <summary>
        /// These queries have no callback overloads and return their result directly: an int, a
        /// pair of strings, or a string.
        /// </summary>
        int GetRetomNumber();
        Tuple<string, string> GetRetomFirmwareVersion();
        /// <summary>
        /// UpdateRetomFirmware either returns a string or, in the void overload, hands a String to
        /// the callback.
        /// </summary>
        string UpdateRetomFirmware();
        void UpdateRetomFirmware(Action<String> postCommandAction);
        void SetContactBounceTime(int tick);
        void SetContactBounceTime(int tick, Action postCommandAction);
        string ListOfOldSpecialDlls();
        void RunSpecialOldDll(string dll);
        void RunSpecialOldDll(string dll, Action postCommandAction);
        /// <summary>
        /// The five coefficients default to 1.0, so SetModeTriangle(a, b, c) passes 1.0 for each of
        /// them. The overload with a callback has no defaults, because the callback comes last and
        /// every parameter before it must then be given.
        /// </summary>
        void SetModeTriangle(Byte byTriangleModeUa1, Byte byTriangleModeUb1, Byte byTriangleModeUc1, double dK_3U0 = 1.0, double dK_Uni = 1.0, double dK_Ufk = 1.0, double dK_Uif = 1.0, double dK_Uik = 1.0);
        void SetModeTriangle(Byte byTriangleModeUa1, Byte byTriangleModeUb1, Byte byTriangleModeUc1, double dK_3U0, double dK_Uni, double dK_Ufk, double dK_Uif, double dK_Uik, Action postCommandAction);
        Retom Retom { get; }

      
    }
}

/*
 * Declares read-only string properties, each supplying one piece of display or log text: device
 * model names, discrete and analog channel labels, log lines for application, device, command and
 * driver activity, driver fault descriptions, command error texts, exception texts and driver
 * event labels. Callers depend only on these getters, so swapping the implementing object changes
 * every text they read at once. The implementation alone decides what each property returns.
 * Implementers must match each member name exactly as spelled here.
 */
namespace QuaneDor.Resources {
    public interface ILanguageResource {

        /// <summary>
        /// Text for each device model the program names; they differ only in their numeric suffix.
        /// </summary>
        string Retom51 { get; }
        string Retom61 { get; }
        string Retom71 { get; }
        string Retom61850 { get; }

        /// <summary>
        /// General captions that sit outside the grouped sets below.
        /// </summary>
        string Error { get; }
        string Group { get; }

        /// <summary>
        /// Labels for discrete channel kinds, with a None entry.
        /// </summary>
        string DiscreteType_None { get; }
        string DiscreteType_Fast { get; }
        string DiscreteType_Relay { get; }
        string DiscreteType_Virtual { get; }
        string DiscreteType_Ret6432 { get; }
        string DiscreteType_Ret61850 { get; }
        string DiscreteType_Retom61850 { get; }

        /// <summary>
        /// Current-channel labels for phases A, B, C and N plus a DC entry.
        /// </summary>
        string AnalogChanel_Current_PhaseA { get; }
        string AnalogChanel_Current_PhaseB { get; }
        string AnalogChanel_Current_PhaseC { get; }
        string AnalogChanel_Current_PhaseN { get; }
        string AnalogChanel_Current_PhaseDC { get; }

        /// <summary>
        /// Mirrors the current set and adds two combined entries, Uab and Uab_Uc.
        /// </summary>
        string AnalogChanel_Voltage_PhaseA { get; }
        string AnalogChanel_Voltage_PhaseB { get; }
        string AnalogChanel_Voltage_PhaseC { get; }
        string AnalogChanel_Voltage_PhaseN { get; }
        string AnalogChanel_Voltage_PhaseDC { get; }
        string AnalogChanel_Voltage_PhaseDC_Uab { get; }
        string AnalogChanel_Voltage_Phase_Uab_Uc { get; }

        /// <summary>
        /// Log lines for the application start and for device add, remove, reset and state changes.
        /// </summary>
        string Logging_StartApplication { get; }
        string Logging_AddDevice { get; }
        string Logging_RemoveDevice { get; }
        string Logging_ResetDevice { get; }
        string Logging_Device_Connected { get; }
        string Logging_Device_Disconnected { get; }
        string Logging_Device_PowerOn { get; }
        string Logging_Device_PowerOff { get; }
        string Logging_Device_Started { get; }
        string Logging_Device_RunComplate { get; }
        string Logging_Device_Stoped { get; }

        /// <summary>
        /// Log lines for the commands issued, one per command.
        /// </summary>
        string Logging_Command_Connect { get; }
        string Logging_Command_Disconect { get; }
        string Logging_Command_PowerOn { get; }
        string Logging_Command_PowerOff { get; }
        string Logging_Command_Start { get; }
        string Logging_Command_Stop { get; }

        /// <summary>
        /// Driver log text: the demo-mode on/off pair, then one error text per driver operation.
        /// </summary>
        string Logging_Driver_IsDemoModeOn { get; }
        string Logging_Driver_IsDemoModeOff { get; }
        string Logging_Driver_ConnectError { get; }
        string Logging_Driver_DisconnectError { get; }
        string Logging_Driver_PowerOnError { get; }
        string Logging_Driver_PowerOffError { get; }
        string Logging_Driver_SendTestObjectError { get; }
        string Logging_Driver_SendManualBanksError { get; }
        string Logging_Driver_SendSequenceBanksError { get; }
        string Logging_Driver_StopProcessError { get; }
        string Logging_Driver_SetADCSettingsError { get; }
        string Logging_Driver_SetAuxDCSettingsError { get; }
        string Logging_Driver_PowerSynchronizationError { get; }
        string Logging_Driver_InContactSynchronizationError { get; }
        string Logging_Driver_WorkWithoutFaultsError { get; }
        string Logging_Driver_OutRetomStringCommandError { get; }
        string Logging_Driver_GerRetomNumberCommandError { get; }

        /// <summary>
        /// Driver fault descriptions grouped by power, channel and connection, plus an Unknown
        /// entry.
        /// </summary>
        string Logging_Driver_Fault_Unknown { get; }
        string Logging_Driver_Fault_Power_AuxDC { get; }
        string Logging_Driver_Fault_Power_RedButton { get; }
        string Logging_Driver_Fault_Power_Shutdown { get; }
        string Logging_Driver_Fault_Power_Overheat { get; }
        string Logging_Driver_Fault_Power_Over14A { get; }
        string Logging_Driver_Fault_Power_Over20A { get; }
        string Logging_Driver_Fault_Chanel_Overload { get; }
        string Logging_Driver_Fault_Chanel_Overheat { get; }
        string Logging_Driver_Fault_Chanel_ExternVoltage { get; }
        string Logging_Driver_Fault_Chanel_Shutdown { get; }
        string Logging_Driver_Fault_Connect_TimeOut { get; }

        /// <summary>
        /// Progress texts for setting AuxDC, oscilloscope and ADC on or off, with separate Complite
        /// texts for AuxDC and the oscilloscope.
        /// </summary>
        string Logging_Driver_Command_SetAuxDCOn { get; }
        string Logging_Driver_Command_SetAuxDCOff { get; }
        string Logging_Driver_Command_SetAuxDCOnComplite { get; }
        string Logging_Driver_Command_SetAuxDCOffComplite { get; }
        string Logging_Driver_Command_SetOscilloscopeOn { get; }
        string Logging_Driver_Command_SetOscilloscopeOff { get; }
        string Logging_Driver_Command_SetADCOn { get; }
        string Logging_Driver_Command_SetADCOff { get; }
        string Logging_Driver_Command_SetOscilloscopeComplite { get; }

        /// <summary>
        /// Error texts for user commands; unlike the command log set above, there is no Start
        /// entry.
        /// </summary>
        string Command_Connect_Error { get; }
        string Command_Disconnect_Error { get; }
        string Command_PowerOn_Error { get; }
        string Command_PowerOff_Error { get; }
        string Command_Stop_Error { get; }

        /// <summary>
        /// An exception caption plus messages for access and connection failures.
        /// </summary>
        string Exception_Title { get; }
        string Exception_GetAccess { get; }
        string Exception_Connect { get; }

        /// <summary>
        /// Labels for driver events, including a start/stop pair for the watchdog.
        /// </summary>
        string Logging_Driver_Start_Event { get; }
        string Logging_Driver_Stop_Event { get; }
        string Logging_Driver_ChangeDiscreteOutput_Event { get; }
        string Logging_Driver_ChangeDiscreteInput_Event { get; }
        string Logging_Driver_ChangeStateRetom_Event { get; }
        string Logging_Driver_ADC_Event { get; }
        string Logging_Driver_Avary_Event { get; }
        string Logging_Driver_ChangeBunk_Event { get; }
        string Logging_Driver_Result_Event { get; }
        string Logging_Driver_WatchDog_Start_Event { get; }
        string Logging_Driver_WatchDog_Stop_Event { get; }
    }
}

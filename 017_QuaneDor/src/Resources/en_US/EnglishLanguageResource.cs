/*
 * Supplies the English text for every member of ILanguageResource as read-only properties that
 * each return a fixed literal, with no state and no per-call work. LanguageResource.GetResource
 * creates it only for the exact culture name en-US and caches it. The extension helpers there read
 * the device and discrete-type names, and other code reads the remaining properties as log and
 * error message templates. Most templates are composite format strings in which the caller fills
 * {0} and {1}, and some also {2} or {3}, so the arguments passed must cover the highest index in
 * both language versions of a member.
 */
using System;

namespace QuaneDor.Resources.en_US
{
    /// <summary>
    /// Internal, so code outside the assembly reaches it only through LanguageResource.GetResource
    /// as an ILanguageResource.
    /// </summary>
    internal class EnglishLanguageResource : ILanguageResource
    {
        /// <summary>
        /// Returned by GetNameByType for Retom51, Retom52 and Retom54 alike; the other three device
        /// names below are likewise shared by the enum values mapped to them there.
        /// </summary>
        public string Retom51
        {
            get { return "RETOM-51"; }
        }

        public string Retom61
        {
            get { return "RETOM-61"; }
        }

        public string Retom71
        {
            get { return "RETOM-71"; }
        }

        public string Retom61850
        {
            get { return "RETOM-61850"; }
        }

        /// <summary>
        /// Plain labels with no placeholders; they need no formatting call.
        /// </summary>
        public string Error
        {
            get { return "Error"; }
        }

        public string Group
        {
            get { return "Group"; }
        }

        #region DiscreteType

        /// <summary>
        /// Empty string, so GetDiscreteOutputType yields no visible label for None, and
        /// GetDiscreteInputType yields none for Fast either, because it maps Fast inputs to None.
        /// </summary>
        public string DiscreteType_None
        {
            get { return ""; }
        }

        /// <summary>
        /// Only output lookups reach this text; GetDiscreteInputType never asks for Fast.
        /// </summary>
        public string DiscreteType_Fast
        {
            get { return "Fast"; }
        }

        public string DiscreteType_Relay
        {
            get { return "Relay"; }
        }

        public string DiscreteType_Virtual
        {
            get { return "Virtual"; }
        }

        public string DiscreteType_Ret6432
        {
            get { return "RET-64/32"; }
        }

        public string DiscreteType_Ret61850
        {
            get { return "RET-61850"; }
        }

        public string DiscreteType_Retom61850
        {
            get { return "RETOM-61850"; }
        }

        #endregion

        #region AnalogChanel

        public string AnalogChanel_Current_PhaseA
        {
            get { return "Ia"; }
        }

        public string AnalogChanel_Current_PhaseB
        {
            get { return "Ib"; }
        }

        public string AnalogChanel_Current_PhaseC
        {
            get { return "Ic"; }
        }

        public string AnalogChanel_Current_PhaseN
        {
            get { return "I0"; }
        }

        public string AnalogChanel_Current_PhaseDC
        {
            get { return "Idc"; }
        }

        public string AnalogChanel_Voltage_PhaseA
        {
            get { return "Ua"; }
        }

        public string AnalogChanel_Voltage_PhaseB
        {
            get { return "Ub"; }
        }

        public string AnalogChanel_Voltage_PhaseC
        {
            get { return "Uc"; }
        }

        public string AnalogChanel_Voltage_PhaseN
        {
            get { return "U0"; }
        }
       
        /// <summary>
        /// The leading = and ~ characters in this and the next two labels are part of the returned
        /// text and are identical in the Russian class.
        /// </summary>
        public string AnalogChanel_Voltage_PhaseDC
        {
            get { return "=Udc"; }
        }

        public string AnalogChanel_Voltage_PhaseDC_Uab
        {
            get { return "=Udc(-Ua; +Ub)"; }
        }

        public string AnalogChanel_Voltage_Phase_Uab_Uc
        {
            get { return "~Uab"; }
        }

        #endregion

        #region Logging

        //основные события
        public string Logging_StartApplication
        {
            // The four application-level log messages have no placeholders and can be logged
            // without String.Format.
            get { return "Start programm"; }
        }
        public string Logging_AddDevice
        {
            get { return "Add device"; }
        }
        public string Logging_RemoveDevice
        {
            get { return "Remove device"; }
        }
        public string Logging_ResetDevice
        {
            get { return "Reset working device list"; }
        }

        //события прибора
        public string Logging_Device_Connected
        {
            // Device messages take two arguments, {0} and {1}, the second shown inside square
            // brackets; the Russian class uses the same two indexes for each of these seven
            // members.
            get { return "Device {0} [ {1} ] is connected"; }
        }
        public string Logging_Device_Disconnected
        {
            get { return "Device {0} [ {1} ] is disconnected"; }
        }
        public string Logging_Device_PowerOn
        {
            get { return "Device {0} [ {1} ] - power on"; }
        }
        public string Logging_Device_PowerOff
        {
            get { return "Device {0} [ {1} ] - power off"; }
        }
        public string Logging_Device_Started
        {
            get { return "Starting process {0} [ {1} ]"; }
        }
        public string Logging_Device_RunComplate
        {
            get { return "Process is complit on {0} [ {1} ]"; }
        }
        public string Logging_Device_Stoped
        {
            get { return "Process is aborted on {0} [ {1} ]"; }
        }

        //событя обработчика команд
        public string Logging_Command_Connect
        {
            // Command-handler messages are plain text with no placeholders, unlike the per-device
            // messages around them.
            get { return "Connect to devices"; }
        }
        public string Logging_Command_Disconect
        {
            get { return "Disconnect devices"; }
        }
        public string Logging_Command_PowerOn
        {
            get { return "Power On"; }
        }
        public string Logging_Command_PowerOff
        {
            get { return "Poer Off"; }
        }
        public string Logging_Command_Start
        {
            get { return "Start process"; }
        }
        public string Logging_Command_Stop
        {
            get { return "Stop process"; }
        }

        //события драйвера
        public string Logging_Driver_IsDemoModeOn
        {
            // From here to the end of the Logging region, every driver message contains the {0} [
            // {1} ] pair, so formatting any of them needs at least two arguments.
            get { return "Demo mode on {0} [ {1} ]"; }
        }
        public string Logging_Driver_IsDemoModeOff
        {
            get { return "Demo mode off {0} [ {1} ]"; }
        }
        public string Logging_Driver_ConnectError
        {
            get { return "Error connecting to devise {0} [ {1} ]"; }
        }
        public string Logging_Driver_DisconnectError
        {
            get { return "Error disconnecting to devise {0} [ {1} ]"; }
        }
        public string Logging_Driver_PowerOnError
        {
            get { return "Error power on in {0} [ {1} ]"; }
        }
        public string Logging_Driver_PowerOffError
        {
            get { return "Error power off in {0} [ {1} ]"; }
        }
        public string Logging_Driver_SendTestObjectError
        {
            get { return "Error testing process in {0} [ {1} ]"; }
        }
        public string Logging_Driver_SendManualBanksError
        {
            get { return "Error manual mode process in {0} [ {1} ]"; }
        }
        public string Logging_Driver_SendSequenceBanksError
        {
            get { return "Error sequence mode process in {0} [ {1} ]"; }
        }
        public string Logging_Driver_StopProcessError
        {
            get { return "Error stoping process in {0} [ {1} ]"; }
        }
        public string Logging_Driver_SetADCSettingsError
        {
            get { return "Error set ADC settings in {0} [ {1} ]"; }
        }
        public string Logging_Driver_SetAuxDCSettingsError
        {
            get { return "Error set Aux DC settings in {0} [ {1} ]"; }
        }
        public string Logging_Driver_PowerSynchronizationError
        {
            get { return "Error set power synchronization in {0} [ {1} ]"; }
        }
        public string Logging_Driver_InContactSynchronizationError
        {
            get { return "Error set in contact synchronization in {0} [ {1} ]"; }
        }
        public string Logging_Driver_WorkWithoutFaultsError
        {
            get { return "Error set working without faults in {0} [ {1} ]"; }
        }

        /// <summary>
        /// Needs a third argument for {2}, shown in single quotes after the colon; passing only two
        /// makes String.Format throw a FormatException.
        /// </summary>
        public string Logging_Driver_OutRetomStringCommandError
        {
            get { return "Error send command to RETOM {0} [ {1} ]: '{2}'"; }
        }
        public string Logging_Driver_GerRetomNumberCommandError
        {
            get { return "Error get retom number {0} [ {1} ]."; }
        }

        public string Logging_Driver_Fault_Unknown
        {
            get { return "Unknown fault {0} [ {1} ]"; }
        }
        public string Logging_Driver_Fault_Power_AuxDC
        {
            get { return "Fault Aux DC {0} [ {1} ]"; }
        }
        public string Logging_Driver_Fault_Power_RedButton
        {
            get { return "RETOM Switch Off {0} [ {1} ]"; }
        }
        public string Logging_Driver_Fault_Power_Shutdown
        {
            get { return "Emergency Shutdown {0} [ {1} ]"; }
        }
        public string Logging_Driver_Fault_Power_Overheat
        {
            get { return "Overheat {0} [ {1} ]"; }
        }
        public string Logging_Driver_Fault_Power_Over14A
        {
            get { return "Over current 14A {0} [ {1} ]"; }
        }
        public string Logging_Driver_Fault_Power_Over20A
        {
            get { return "Over current 20A {0} [ {1} ]"; }
        }
        /// <summary>
        /// Placeholder order in the text differs from index order: {2} appears first, but callers
        /// still pass the arguments as {0}, {1}, {2}. The same holds for the three channel faults
        /// that follow.
        /// </summary>
        public string Logging_Driver_Fault_Chanel_Overload
        {
            get { return "Overload chanel '{2}' in {0} [ {1} ]"; }
        }
        public string Logging_Driver_Fault_Chanel_Overheat
        {
            get { return "Overheart chanel '{2}' in {0} [ {1} ]"; }
        }
        public string Logging_Driver_Fault_Chanel_ExternVoltage
        {
            get { return "Extern Voltageе '{2}' in {0} [ {1} ]"; }
        }
        public string Logging_Driver_Fault_Chanel_Shutdown
        {
            get { return "Shutdown  chanel '{2}' in {0} [ {1} ]"; }
        }
        public string Logging_Driver_Fault_Connect_TimeOut
        {
            // Here the device pair follows a colon and the reason text comes after it.
            get { return "Connection error: {0} [ {1} ] - time out"; }
        }
        public string Logging_Driver_Command_SetAuxDCOn
        {
            // {2} is printed directly before V, so a bare number such as 24 gives "(24V)". Both On
            // and Off take {2} here, while the Russian Off message has no {2}, so passing three
            // arguments works for either language.
            get { return "Power On Aux DC ({2}V) {0} [ {1} ]"; }
        }
        public string Logging_Driver_Command_SetAuxDCOff
        {
            get { return "Power Off Aux DC ({2}V) {0} [ {1} ]"; }
        }
        public string Logging_Driver_Command_SetAuxDCOnComplite
        {
            get { return "Power On Aux DC Complite {0} [ {1} ]"; }
        }
        public string Logging_Driver_Command_SetAuxDCOffComplite
        {
            get { return "Power Off Aux DC Complite {0} [ {1} ]"; }
        }
        public string Logging_Driver_Command_SetOscilloscopeOn
        {
            get { return "Turn on the oscilloscope {0} [ {1} ]"; }
        }
        public string Logging_Driver_Command_SetOscilloscopeOff
        {
            get { return "Turn off the oscilloscope {0} [ {1} ]"; }
        }
        /// <summary>
        /// ADC on/off messages take the channel as {2}, quoted, in addition to the device pair.
        /// </summary>
        public string Logging_Driver_Command_SetADCOn
        {
            get { return "Turn on ADC Chanel '{2}' {0} [ {1} ]"; }
        }
        public string Logging_Driver_Command_SetADCOff
        {
            get { return "Turn off ADC Chanel '{2}' {0} [ {1} ]"; }
        }
        public string Logging_Driver_Command_SetOscilloscopeComplite
        {
            get { return "Oscilloscope settings complite {0} [ {1} ]"; }
        }

        #endregion

        #region Exception

        /// <summary>
        /// Error texts for failed commands, each taking the device pair and ending with a period.
        /// </summary>
        public string Command_Connect_Error
        {
            get { return "Can not connect to {0} [ {1} ]."; }
        }
        public string Command_Disconnect_Error
        {
            get { return "Can not disconnect to {0} [ {1} ]."; }
        }
        public string Command_PowerOn_Error
        {
            get { return "Error Power On {0} [ {1} ]."; }
        }
        public string Command_PowerOff_Error
        {
            get { return "Error Power Off {0} [ {1} ]."; }
        }
        public string Command_Stop_Error
        {
            get { return "Error Stoped {0} [ {1} ]."; }
        }

        /// <summary>
        /// This and the next two members return the same Russian text as RussianLanguageResource,
        /// so these messages read the same whatever culture was selected.
        /// </summary>
        public string Exception_Title
        {
            get { return "Ошибка сервера."; }
        }

        public string Exception_GetAccess
        {
            get { return "Невозможно получить доступ к серверу: Сервер занят другой программой."; }
        }

        public string Exception_Connect
        {
            get { return "Ошибка подключения к РЕТОМ"; }
        }

        #endregion

        #region

        /// <summary>
        /// Event messages in this region are Russian text, like those of the Russian class, and
        /// each begins with "* Событие" followed by the device pair.
        /// </summary>
        public string Logging_Driver_Start_Event
        {
            get { return "* Событие {0} [ {1} ]: Старт процесса, время: '{2}'"; }
        }
        public string Logging_Driver_Stop_Event
        {
            // Takes four arguments: the device pair, a time as {2} in quotes, and a contact mask
            // as {3}; the two ChangeDiscrete messages below take the group as {2} and the mask as
            // {3}.
            get { return "* Событие {0} [ {1} ]: Стoп процесса, время: '{2}', маска контактов {3}"; }
        }
        public string Logging_Driver_ChangeDiscreteOutput_Event
        {
            get { return "* Событие {0} [ {1} ]: Изменение дискретного выхода группы '{2}', маска контактов {3}"; }
        }
        public string Logging_Driver_ChangeDiscreteInput_Event
        {
            get { return "* Событие {0} [ {1} ]: Изменение дискретного входа группы '{2}', маска контактов {3}"; }
        }
        public string Logging_Driver_ChangeStateRetom_Event
        {
            // Here {2} is not quoted, whereas the Russian class quotes it, so the same call gives
            // slightly different text in the two languages.
            get { return "* Событие {0} [ {1} ] Изменение состояния: {2}"; }
        }
        public string Logging_Driver_ADC_Event
        {
            // Uses three arguments: {2} for ADC data, as in the Russian version.
            get { return "* Событие {0} [ {1} ] Данные АЦП: '{2}'"; }
        }
        public string Logging_Driver_Avary_Event
        {
            get { return "* Событие {0} [ {1} ] Авария: '{2}'"; }
        }
        public string Logging_Driver_ChangeBunk_Event
        {
            // {2} is the new bank index, printed without quotes.
            get { return "* Событие {0} [ {1} ]: Изменение банка, новый индекс: {2}"; }
        }
        public string Logging_Driver_Result_Event
        {
            get { return "* Событие {0} [ {1} ] Результат: '{2}'"; }
        }

        public string Logging_Driver_WatchDog_Start_Event
        {
            get { return "* Событие {0} [ {1} ] WatchDog: Долгая команда {2}"; }
        }
        /// <summary>
        /// Uses {2} and {3}; the Russian version of this member instead formats {3:00}.{4:000}, so
        /// callers that pass five arguments satisfy both, with the fifth ignored here.
        /// </summary>
        public string Logging_Driver_WatchDog_Stop_Event
        {
            get { return "* Событие {0} [ {1} ] WatchDog: Долгая команда {2} завершилась {3}"; }
        }

        #endregion
    }
}

/*
 * Supplies the Russian text for every ILanguageResource member as get-only properties that each
 * return a fixed literal, with no fields or logic. LanguageResource.GetResource returns it for
 * ru-RU and for any culture name other than en-US, so it is the fallback set. Device and
 * discrete-type names feed the extension helpers in LanguageResource. The rest are labels, log
 * templates and error texts whose {0}, {1} and higher placeholders the caller fills through
 * composite formatting. A few templates use different placeholder indexes than their English
 * counterparts, which callers must allow for.
 */
using System;

namespace QuaneDor.Resources.ru_RU
{
    /// <summary>
    /// Internal to its assembly and created only by LanguageResource.GetResource, which swaps it
    /// for the English class when en-US is requested.
    /// </summary>
    internal class RussianLanguageResource : ILanguageResource
    {
        /// <summary>
        /// Device names keep the hyphenated model numbers and differ from the English ones only in
        /// the Cyrillic prefix.
        /// </summary>
        public string Retom51
        {
            get { return "РЕТОМ-51"; }
        }

        public string Retom61
        {
            get { return "РЕТОМ-61"; }
        }

        public string Retom71
        {
            get { return "РЕТОМ-71"; }
        }

        public string Retom61850
        {
            get { return "РЕТОМ-61850"; }
        }

        public string Error
        {
            get { return "Ошибка"; }
        }

        public string Group
        {
            get { return "Группа"; }
        }

        #region DiscreteType

        /// <summary>
        /// Empty like the English value, so None outputs and Fast inputs get no label in either
        /// language.
        /// </summary>
        public string DiscreteType_None
        {
            get { return ""; }
        }

        /// <summary>
        /// Reached only through GetDiscreteOutputType, since input lookups turn Fast into None
        /// before asking.
        /// </summary>
        public string DiscreteType_Fast
        {
            get { return "Быстрые"; }
        }

        public string DiscreteType_Relay
        {
            get { return "Релейные"; }
        }

        public string DiscreteType_Virtual
        {
            get { return "Виртуальные"; }
        }

        public string DiscreteType_Ret6432
        {
            get { return "РЕТ-64/32"; }
        }

        public string DiscreteType_Ret61850
        {
            get { return "РЕТ-61850"; }
        }

        public string DiscreteType_Retom61850
        {
            get { return "РЕТОМ-61850"; }
        }

        #endregion

        #region AnalogChanel

        /// <summary>
        /// Channel symbols are Latin and identical to the English class, so labels built from them
        /// do not change with the culture.
        /// </summary>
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
        /// The = and ~ prefixes in this and the next two labels are part of the returned text.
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
            // Application-level and command-handler messages have no placeholders and are used as
            // plain text.
            get { return "Старт программы"; }
        }
        public string Logging_AddDevice
        {
            get { return "Добавлен прибор"; }
        }
        public string Logging_RemoveDevice
        {
            get { return "Прибор удален"; }
        }
        public string Logging_ResetDevice
        {
            get { return "Сброс списка рабочих ретомов"; }
        }

        //события прибора
        public string Logging_Device_Connected
        {
            // Device-state messages take the pair {0} [ {1} ] and nothing else, matching the
            // English indexes member for member.
            get { return "Связь с прибором {0} [ {1} ] - установлена"; }
        }
        public string Logging_Device_Disconnected
        {
            get { return "Связь с прибором {0} [ {1} ] - потеряна"; }
        }
        public string Logging_Device_PowerOn
        {
            get { return "Прибор {0} [ {1} ] - включен"; }
        }
        public string Logging_Device_PowerOff
        {
            get { return "Прибор {0} [ {1} ] - выключен"; }
        }
        public string Logging_Device_Started
        {
            get { return "Начало процесса выдачи {0} [ {1} ]"; }
        }
        public string Logging_Device_RunComplate
        {
            get { return "Процесс выдачи завершен {0} [ {1} ]"; }
        }
        public string Logging_Device_Stoped
        {
            get { return "Процесс выдачи прерван {0} [ {1} ]"; }
        }

        //событя обработчика команд
        public string Logging_Command_Connect
        {
            get { return "Установка свзяи с приборами"; }
        }
        public string Logging_Command_Disconect
        {
            get { return "Разрыв связи с приборами"; }
        }
        public string Logging_Command_PowerOn
        {
            get { return "Включение"; }
        }
        public string Logging_Command_PowerOff
        {
            get { return "Выключение"; }
        }
        public string Logging_Command_Start
        {
            get { return "Старт процесса"; }
        }
        public string Logging_Command_Stop
        {
            get { return "Стоп процесса"; }
        }

        //события драйвера
        public string Logging_Driver_IsDemoModeOn
        {
            // Every driver message from here to the end of the Logging region needs at least two
            // arguments, for {0} and {1}.
            get { return "Режим демонстрации включен {0} [ {1} ]"; }
        }
        public string Logging_Driver_IsDemoModeOff
        {
            get { return "Режим демонстрации выключен {0} [ {1} ]"; }
        }
        public string Logging_Driver_ConnectError
        {
            get { return "Связь с {0} [ {1} ] не установлена"; }
        }
        public string Logging_Driver_DisconnectError
        {
            get { return "Ошибка разрыва связи с {0} [ {1} ]"; }
        }
        public string Logging_Driver_PowerOnError
        {
            get { return "Ошибка включения {0} [ {1} ]"; }
        }
        public string Logging_Driver_PowerOffError
        {
            get { return "Ошибка выключения {0} [ {1} ]"; }
        }
        public string Logging_Driver_SendTestObjectError
        {
            get { return "Ошибка процесса тестирования в {0} [ {1} ]"; }
        }
        public string Logging_Driver_SendManualBanksError
        {
            get { return "Ошибка выдачи процесса ручного управления в {0} [ {1} ]"; }
        }
        public string Logging_Driver_SendSequenceBanksError
        {
            get { return "Ошибка выдачи процесса генератора последовательностей в {0} [ {1} ]"; }
        }
        public string Logging_Driver_StopProcessError
        {
            get { return "Ошибка остановки процесса в {0} [ {1} ]"; }
        }
        public string Logging_Driver_SetADCSettingsError
        {
            get { return "Ошибка установки параметров осциллографирования в {0} [ {1} ]"; }
        }
        public string Logging_Driver_SetAuxDCSettingsError
        {
            get { return "Ошибка установки источника питания в {0} [ {1} ]"; }
        }
        public string Logging_Driver_PowerSynchronizationError
        {
            get { return "Ошибка установки синхронизации от сети в {0} [ {1} ]"; }
        }
        public string Logging_Driver_InContactSynchronizationError
        {
            get { return "Ошибка установки синхронизации от входного контакта в {0} [ {1} ]"; }
        }
        public string Logging_Driver_WorkWithoutFaultsError
        {
            get { return "Ошибка режима работы без аварии в {0} [ {1} ]"; }
        }

        public string Logging_Driver_OutRetomStringCommandError
        {
            // Needs {2} as a third argument, printed in single quotes after the device pair.
            get { return "Ошибка передачи комманды {0} [ {1} ]: '{2}'"; }
        }
        public string Logging_Driver_GerRetomNumberCommandError
        {
            get { return "Ошибка получения номера прибора {0} [ {1} ]."; }
        }

        /// <summary>
        /// Power-related faults take only the device pair; the channel faults below add the channel
        /// as {2}, which appears before the pair in the text even though it is the third argument.
        /// </summary>
        public string Logging_Driver_Fault_Unknown
        {
            get { return "Неизвестная авария {0} [ {1} ]"; }
        }
        public string Logging_Driver_Fault_Power_AuxDC
        {
            get { return "Авария источника пиатяния {0} [ {1} ]"; }
        }
        public string Logging_Driver_Fault_Power_RedButton
        {
            get { return "Оперативное отключение {0} [ {1} ]"; }
        }
        public string Logging_Driver_Fault_Power_Shutdown
        {
            get { return "Авария блока питания {0} [ {1} ]"; }
        }
        public string Logging_Driver_Fault_Power_Overheat
        {
            get { return "Перегрев {0} [ {1} ]"; }
        }
        public string Logging_Driver_Fault_Power_Over14A
        {
            get { return "Превышение тока 14А {0} [ {1} ]"; }
        }
        public string Logging_Driver_Fault_Power_Over20A
        {
            get { return "Превышение тока 20 {0} [ {1} ]"; }
        }
        public string Logging_Driver_Fault_Chanel_Overload
        {
            get { return "Перегрузка канала: '{2}' {0} [ {1} ]"; }
        }
        public string Logging_Driver_Fault_Chanel_Overheat
        {
            get { return "Перегрев канала: '{2}' {0} [ {1} ]"; }
        }
        public string Logging_Driver_Fault_Chanel_ExternVoltage
        {
            get { return "Внешнее напряжение на канале: '{2}' {0} [ {1} ]"; }
        }
        public string Logging_Driver_Fault_Chanel_Shutdown
        {
            get { return "Отключение питания канала: '{2}' {0} [ {1} ]"; }
        }
        public string Logging_Driver_Fault_Connect_TimeOut
        {
            // The pair sits between the colon and the closing phrase, as in the English template.
            get { return "Ошибка подключения: {0} [ {1} ] - не отвечает"; }
        }
        public string Logging_Driver_Command_SetAuxDCOn
        {
            // {2} precedes the Cyrillic volt suffix, so passing a number such as 24 prints
            // "(24В)".
            get { return "Включение источника питания ({2}В) {0} [ {1} ]"; }
        }
        public string Logging_Driver_Command_SetAuxDCOff
        {
            // No {2} here, unlike the English member, so an extra voltage argument passed for both
            // languages is simply not shown.
            get { return "Выключение источника питания {0} [ {1} ]"; }
        }
        public string Logging_Driver_Command_SetAuxDCOnComplite
        {
            get { return "Включение источника питания завершено {0} [ {1} ]"; }
        }
        public string Logging_Driver_Command_SetAuxDCOffComplite
        {
            get { return "Выключение источника питания завершено {0} [ {1} ]"; }
        }
        public string Logging_Driver_Command_SetOscilloscopeOn
        {
            get { return "Включение осциллографирования {0} [ {1} ]"; }
        }
        public string Logging_Driver_Command_SetOscilloscopeOff
        {
            get { return "Выключение осциллографирования {0} [ {1} ]"; }
        }
        public string Logging_Driver_Command_SetADCOn
        {
            // ADC channel messages quote the channel from {2}; the oscilloscope messages around
            // them use only the pair.
            get { return "Включение канала АЦП '{2}' {0} [ {1} ]"; }
        }
        public string Logging_Driver_Command_SetADCOff
        {
            get { return "Выключение канала АЦП '{2}' {0} [ {1} ]"; }
        }
        public string Logging_Driver_Command_SetOscilloscopeComplite
        {
            get { return "Настройки осциллографирования установлены {0} [ {1} ]"; }
        }

#endregion

        #region Exception

        /// <summary>
        /// Command failure texts, each taking the device pair and ending with a period, mirror the
        /// English members one for one.
        /// </summary>
        public string Command_Connect_Error
        {
            get { return "Не удалось подключиться к {0} [ {1} ]."; }
        }
        public string Command_Disconnect_Error
        {
            get { return "При отключении от {0} [ {1} ] возникла ошибка."; }
        }
        public string Command_PowerOn_Error
        {
            get { return "Ошибка включения {0} [ {1} ]."; }
        }
        public string Command_PowerOff_Error
        {
            get { return "Ошибка выключения {0} [ {1} ]."; }
        }
        public string Command_Stop_Error
        {
            get { return "Ошибка остановки {0} [ {1} ]."; }
        }

        /// <summary>
        /// A title and two messages without placeholders; the English class returns these same
        /// strings.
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
        /// Driver event messages each open with "* Событие" and the device pair, followed by a
        /// colon or a space depending on the member.
        /// </summary>
        public string Logging_Driver_Start_Event
        {
            get { return "* Событие {0} [ {1} ]: Старт процесса, время: '{2}'"; }
        }
        /// <summary>
        /// Four arguments: the pair, a time in quotes as {2} and a contact mask as {3}; the two
        /// ChangeDiscrete messages take a group name as {2} and the mask as {3}.
        /// </summary>
        public string Logging_Driver_Stop_Event
        {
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
            // Quotes {2}, while the English member does not.
            get { return "* Событие {0} [ {1} ] Изменение состояния: '{2}'"; }
        }
        public string Logging_Driver_ADC_Event
        {
            // The text ends with a semicolon after the quoted ADC data, which the English member
            // lacks.
            get { return "* Событие {0} [ {1} ] Данные АЦП: '{2}';"; }
        }
        public string Logging_Driver_Avary_Event
        {
            get { return "* Событие {0} [ {1} ] Авария: '{2}'"; }
        }
        public string Logging_Driver_ChangeBunk_Event
        {
            // The new bank index from {2} is printed unquoted.
            get { return "* Событие {0} [ {1} ]: Изменение банка, новый индекс: {2}"; }
        }
        public string Logging_Driver_Result_Event
        {
            // The result text arrives as {2} and is printed in quotes.
            get { return "* Событие {0} [ {1} ] Результат: '{2}'"; }
        }

        public string Logging_Driver_WatchDog_Start_Event
        {
            // {2} names the long-running command, the same index the stop message uses.
            get { return "* Событие {0} [ {1} ] WatchDog: Долгая команда {2}"; }
        }
        public string Logging_Driver_WatchDog_Stop_Event
        {
            // Five arguments: the pair, the command as {2}, then {3} with format 00 and {4} with
            // 000, which pad integers to two and three digits. For example, 5 and 42 print "05.042
            // с", while 123 and 7 print "123.007 с" because padding never truncates. The English
            // member ignores {4}.
            get { return "* Событие {0} [ {1} ] WatchDog: Долгая команда {2} выполнялась {3:00}.{4:000} с"; }
        }

        #endregion
    }
}

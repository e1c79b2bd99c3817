/*
 * Extension methods on IDriver that turn driver and device faults into localized entries in the
 * application log. Every method follows one path: read the driver's Retom info, fetch the current
 * language resource into the shared static field, fill that resource's message template with the
 * device name and serial number (both resolved by device type), and pass the text to
 * Logging.LogWriteLine. Apart from the channel method, which picks both template and level by
 * fault kind, every entry is written at Important level.
 */
using System;
using RetBase.Log;
using QuaneDor.Driver;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using QuaneDor.Resources;

namespace QuaneDor.Loging
{
    /// <summary>
    /// Static, with no state apart from _resources, so the methods need no setup and can be called
    /// on any IDriver; each takes the driver as its extension target and returns nothing.
    /// </summary>
    public static class DriverLoggingFaultsExtension
    {
        /// <summary>
        /// Shared by every method in the class. Each call overwrites it with
        /// LanguageResource.GetResource() right before formatting, so no method relies on a value
        /// left by an earlier call.
        /// </summary>
        static ILanguageResource _resources;

        /// <summary>
        /// Ошибка при подключении
        /// </summary>
        /// <param name="parent">Драйвер Рэтом</param>
        public static void LoggingConnectError(this IDriver parent)
        {
            // The extension target must not be null: reading parent.Retom on a null driver throws
            // NullReferenceException before anything is logged, and a null Retom fails the same
            // way at parentInfo.Type.
            Retom parentInfo = parent.Retom;
            // Fetched on each call rather than once, so the template below comes from whatever
            // resource GetResource returns at this moment.
            _resources = LanguageResource.GetResource();
            // The template receives two arguments: {0} is the device name for parentInfo.Type and
            // {1} is the serial number text built from the type and RetomSN. A template that
            // refers to {2} or higher makes String.Format throw FormatException here, and a null
            // template throws ArgumentNullException.
            Logging.LogWriteLine(String.Format(_resources.Logging_Driver_ConnectError, LanguageResource.GetNameByType(_resources, parentInfo.Type), LanguageResource.GetSerialNumberByType(_resources, parentInfo.Type, parentInfo.RetomSN)), Logging.LogLevelEnum.Important);
        }

        /// <summary>
        /// Ошибка при отключении
        /// </summary>
        /// <param name="parent">Драйвер Рэтом</param>
        public static void LoggingDisconnectError(this IDriver parent)
        {
            Retom parentInfo = parent.Retom;
            _resources = LanguageResource.GetResource();
            // Same two-argument layout as the connect error; only the template key differs, so
            // changing the argument order here means changing every template that shares this
            // layout.
            Logging.LogWriteLine(String.Format(_resources.Logging_Driver_DisconnectError, LanguageResource.GetNameByType(_resources, parentInfo.Type), LanguageResource.GetSerialNumberByType(_resources, parentInfo.Type, parentInfo.RetomSN)), Logging.LogLevelEnum.Important);

        }

        /// <summary>
        /// Ошибка подключения питания
        /// </summary>
        /// <param name="parent">Драйвер Рэтом</param>
        public static void LoggingPowerOnError(this IDriver parent)
        {
            Retom parentInfo = parent.Retom;
            _resources = LanguageResource.GetResource();
            // Exceptions from formatting or from the logger are not caught here, so they propagate
            // to the caller that reported the power-on failure.
            Logging.LogWriteLine(String.Format(_resources.Logging_Driver_PowerOnError, LanguageResource.GetNameByType(_resources, parentInfo.Type), LanguageResource.GetSerialNumberByType(_resources, parentInfo.Type, parentInfo.RetomSN)), Logging.LogLevelEnum.Important);

        }

        /// <summary>
        /// Ошибка отключения питания
        /// </summary>
        /// <param name="parent">Драйвер Рэтом</param>
        public static void LoggingPowerOffError(this IDriver parent)
        {
            Retom parentInfo = parent.Retom;
            _resources = LanguageResource.GetResource();
            // Formatting finishes before LogWriteLine is called, so a broken template writes no
            // partial entry for the power-off failure.
            Logging.LogWriteLine(String.Format(_resources.Logging_Driver_PowerOffError, LanguageResource.GetNameByType(_resources, parentInfo.Type), LanguageResource.GetSerialNumberByType(_resources, parentInfo.Type, parentInfo.RetomSN)), Logging.LogLevelEnum.Important);

        }

        /// <summary>
        /// Ошибка отправки тестового объекта
        /// </summary>
        /// <param name="parent">Драйвер Рэтом</param>
        public static void LoggingSendTestObjectError(this IDriver parent)
        {
            Retom parentInfo = parent.Retom;
            _resources = LanguageResource.GetResource();
            // Only the device identity reaches the message; nothing about the test object itself
            // is passed, so the template cannot show which object failed.
            Logging.LogWriteLine(String.Format(_resources.Logging_Driver_SendTestObjectError, LanguageResource.GetNameByType(_resources, parentInfo.Type), LanguageResource.GetSerialNumberByType(_resources, parentInfo.Type, parentInfo.RetomSN)), Logging.LogLevelEnum.Important);

        }

        /// <summary>
        /// Ошибка востановления БС вручную
        /// </summary>
        /// <param name="parent">Драйвер Рэтом</param>
        public static void LoggingSendManualBanks(this IDriver parent)
        {
            Retom parentInfo = parent.Retom;
            _resources = LanguageResource.GetResource();
            // The method name lacks the Error suffix used by its neighbours, but it still formats
            // the SendManualBanksError template at Important level.
            Logging.LogWriteLine(String.Format(_resources.Logging_Driver_SendManualBanksError, LanguageResource.GetNameByType(_resources, parentInfo.Type), LanguageResource.GetSerialNumberByType(_resources, parentInfo.Type, parentInfo.RetomSN)), Logging.LogLevelEnum.Important);

        }

        /// <summary>
        /// Ошибка установки последовательности БС
        /// </summary>
        /// <param name="parent">Драйвер Рэтом</param>
        public static void LoggingSendSequenceBanks(this IDriver parent)
        {
            Retom parentInfo = parent.Retom;
            _resources = LanguageResource.GetResource();
            // The failing bank sequence is not passed in, so the entry records only that setting a
            // sequence failed on this device.
            Logging.LogWriteLine(String.Format(_resources.Logging_Driver_SendSequenceBanksError, LanguageResource.GetNameByType(_resources, parentInfo.Type), LanguageResource.GetSerialNumberByType(_resources, parentInfo.Type, parentInfo.RetomSN)), Logging.LogLevelEnum.Important);

        }

        /// <summary>
        /// Ошибка остановки процесса
        /// </summary>
        /// <param name="parent">Драйвер Рэтом</param>
        public static void LoggingStopProcessError(this IDriver parent)
        {
            Retom parentInfo = parent.Retom;
            _resources = LanguageResource.GetResource();
            // The Retom info is read when this method runs, so the name and serial number come
            // from the driver's state at logging time.
            Logging.LogWriteLine(String.Format(_resources.Logging_Driver_StopProcessError, LanguageResource.GetNameByType(_resources, parentInfo.Type), LanguageResource.GetSerialNumberByType(_resources, parentInfo.Type, parentInfo.RetomSN)), Logging.LogLevelEnum.Important);

        }

        /// <summary>
        /// Ошибка установки настроек АЦП
        /// </summary>
        /// <param name="parent">Драйвер Рэтом</param>
        public static void LoggingSetADCSettingsError(this IDriver parent)
        {
            Retom parentInfo = parent.Retom;
            _resources = LanguageResource.GetResource();
            // The rejected ADC settings are not passed in; the entry identifies only the device by
            // name and serial number.
            Logging.LogWriteLine(String.Format(_resources.Logging_Driver_SetADCSettingsError, LanguageResource.GetNameByType(_resources, parentInfo.Type), LanguageResource.GetSerialNumberByType(_resources, parentInfo.Type, parentInfo.RetomSN)), Logging.LogLevelEnum.Important);

        }

        /// <summary>
        /// Ошибка синхронизации
        /// </summary>
        /// <param name="parent">Драйвер Рэтом</param>
        public static void LoggingPowerSynchronizationError(this IDriver parent)
        {
            Retom parentInfo = parent.Retom;
            _resources = LanguageResource.GetResource();
            // Separate from LoggingInContactSynchronizationError below: each synchronization
            // failure has its own template, and both take the same two arguments.
            Logging.LogWriteLine(String.Format(_resources.Logging_Driver_PowerSynchronizationError, LanguageResource.GetNameByType(_resources, parentInfo.Type), LanguageResource.GetSerialNumberByType(_resources, parentInfo.Type, parentInfo.RetomSN)), Logging.LogLevelEnum.Important);

        }

        /// <summary>
        /// Ошибка синхронизации в контактах
        /// </summary>
        /// <param name="parent">Драйвер Рэтом</param>
        public static void LoggingInContactSynchronizationError(this IDriver parent)
        {
            Retom parentInfo = parent.Retom;

            _resources = LanguageResource.GetResource();
            // Logged at Important, not Fatal, like every device-level failure in this class; only
            // a channel overload in LoggingFaultChanel reaches Fatal.
            Logging.LogWriteLine(String.Format(_resources.Logging_Driver_InContactSynchronizationError, LanguageResource.GetNameByType(_resources, parentInfo.Type), LanguageResource.GetSerialNumberByType(_resources, parentInfo.Type, parentInfo.RetomSN)), Logging.LogLevelEnum.Important);
        }

        /// <summary>
        /// Ошибка при работе без неисправностей
        /// </summary>
        /// <param name="parent">Драйвер Рэтом</param>
        public static void LoggingWorkWithoutFaultsError(this IDriver parent)
        {
            Retom parentInfo = parent.Retom;
            _resources = LanguageResource.GetResource();
            Logging.LogWriteLine(String.Format(_resources.Logging_Driver_WorkWithoutFaultsError, LanguageResource.GetNameByType(_resources, parentInfo.Type), LanguageResource.GetSerialNumberByType(_resources, parentInfo.Type, parentInfo.RetomSN)), Logging.LogLevelEnum.Important);

        }

        /// <summary>
        /// Ошибка команды отправки строки
        /// </summary>
        /// <param name="parent">Драйвер Рэтом</param>
        public static void LoggingOutRetomStringCommandError(this IDriver parent, string command)
        {
            Retom parentInfo = parent.Retom;
            _resources = LanguageResource.GetResource();
            // The only method outside the Driver region with an extra argument: command becomes
            // {2} in the template. A null command is formatted as an empty string by String.Format
            // rather than throwing.
            Logging.LogWriteLine(String.Format(_resources.Logging_Driver_OutRetomStringCommandError, LanguageResource.GetNameByType(_resources, parentInfo.Type), LanguageResource.GetSerialNumberByType(_resources, parentInfo.Type, parentInfo.RetomSN), command), Logging.LogLevelEnum.Important);

        }

        /// <summary>
        /// Ошибка команды получения серийного номера РЭТОМ-модуля
        /// </summary>
        /// <param name="parent">Драйвер Рэтом</param>
        public static void LoggingGetRetomNumberCommandError(this IDriver parent)
        {
            Retom parentInfo = parent.Retom;
            _resources = LanguageResource.GetResource();
            // The resource property read here is named Logging_Driver_GerRetomNumberCommandError,
            // so a search by the method's spelling will not find the template.
            Logging.LogWriteLine(String.Format(_resources.Logging_Driver_GerRetomNumberCommandError, LanguageResource.GetNameByType(_resources, parentInfo.Type), LanguageResource.GetSerialNumberByType(_resources, parentInfo.Type, parentInfo.RetomSN)), Logging.LogLevelEnum.Important);

        }

        #region Driver

        #region Fault Device

        /// <summary>
        /// Сбой питания до измерения
        /// </summary>
        /// <param name="parent">Драйвер Рэтом</param>
        public static void LoggingFaultPowerAuxDC(this IDriver parent)
        {
            Retom parentInfo = parent.Retom;
            _resources = LanguageResource.GetResource();
            Logging.LogWriteLine(String.Format(_resources.Logging_Driver_Fault_Power_AuxDC, LanguageResource.GetNameByType(_resources, parentInfo.Type), LanguageResource.GetSerialNumberByType(_resources, parentInfo.Type, parentInfo.RetomSN)), Logging.LogLevelEnum.Important);

        }

        /// <summary>
        /// Запуск блокировки неисправностей (нажата красная кнопка)
        /// </summary>
        /// <param name="parent">Драйвер Рэтом</param>
        public static void LoggingFaultPowerRedButon(this IDriver parent)
        {
            Retom parentInfo = parent.Retom;
            _resources = LanguageResource.GetResource();
            // Each device fault has its own template property; the arguments carry no fault code,
            // so the template alone tells which fault was reported.
            Logging.LogWriteLine(String.Format(_resources.Logging_Driver_Fault_Power_RedButton, LanguageResource.GetNameByType(_resources, parentInfo.Type), LanguageResource.GetSerialNumberByType(_resources, parentInfo.Type, parentInfo.RetomSN)), Logging.LogLevelEnum.Important);

        }

        /// <summary>
        /// Срабатывание термодатчика усилителя генератора (25 градусов)
        /// </summary>
        /// <param name="parent">Драйвер Рэтом</param>
        public static void LoggingFaultPowerShutdown(this IDriver parent)
        {
            Retom parentInfo = parent.Retom;
            _resources = LanguageResource.GetResource();
            Logging.LogWriteLine(String.Format(_resources.Logging_Driver_Fault_Power_Shutdown, LanguageResource.GetNameByType(_resources, parentInfo.Type), LanguageResource.GetSerialNumberByType(_resources, parentInfo.Type, parentInfo.RetomSN)), Logging.LogLevelEnum.Important);

        }

        /// <summary>
        /// Срабатывание термодатчика Рэтома
        /// </summary>
        /// <param name="parent">Драйвер Рэтом</param>
        public static void LoggingFaultPowerOverheat(this IDriver parent)
        {
            Retom parentInfo = parent.Retom;
            _resources = LanguageResource.GetResource();
            Logging.LogWriteLine(String.Format(_resources.Logging_Driver_Fault_Power_Overheat, LanguageResource.GetNameByType(_resources, parentInfo.Type), LanguageResource.GetSerialNumberByType(_resources, parentInfo.Type, parentInfo.RetomSN)), Logging.LogLevelEnum.Important);

        }

        /// <summary>
        /// Активирована блокировка при попытке превысить 20A (30A)
        /// </summary>
        /// <param name="parent">Драйвер Рэтом</param>
        public static void LoggingFaultPowerOver20A(this IDriver parent)
        {
            Retom parentInfo = parent.Retom;
            _resources = LanguageResource.GetResource();
            // The 20A and 14A values appear only in the names and template keys; no current limit
            // is checked or passed here, only the fact that the block was reported.
            Logging.LogWriteLine(String.Format(_resources.Logging_Driver_Fault_Power_Over20A, LanguageResource.GetNameByType(_resources, parentInfo.Type), LanguageResource.GetSerialNumberByType(_resources, parentInfo.Type, parentInfo.RetomSN)), Logging.LogLevelEnum.Important);

        }

        /// <summary>
        /// Активирована блокировка при попытке превысить 14A (1,4A)
        /// </summary>
        /// <param name="parent">Драйвер Рэтом</param>
        public static void LoggingFaultPowerOver14A(this IDriver parent)
        {
            Retom parentInfo = parent.Retom;
            _resources = LanguageResource.GetResource();
            Logging.LogWriteLine(String.Format(_resources.Logging_Driver_Fault_Power_Over14A, LanguageResource.GetNameByType(_resources, parentInfo.Type), LanguageResource.GetSerialNumberByType(_resources, parentInfo.Type, parentInfo.RetomSN)), Logging.LogLevelEnum.Important);

        }

        #endregion Fault Device

        #region Fault Chanel

        /// <summary>
        /// Активирована блокировка при превышении выходных токов
        /// </summary>
        /// <param name="parent">Драйвер Рэтом</param>
        public static void LoggingFaultChanel(this IDriver parent, IAnalogInfo chanel, AnalogChanelStatusEnum fault)
        {
            // Unlike the other methods, this one adds the channel name as {2} and picks both the
            // template and the log level from fault.
            Retom parentInfo = parent.Retom;
            _resources = LanguageResource.GetResource();

            // Only four statuses produce an entry. Any other AnalogChanelStatusEnum value matches
            // no case and logs nothing, although the resource has already been fetched.
            switch (fault)
            {
                case AnalogChanelStatusEnum.Overload:
                    // Overload is the one case logged at Fatal. chanel.Name is read only inside a
                    // matched case, so a null chanel throws NullReferenceException only when fault
                    // is one of the four handled values.
                    Logging.LogWriteLine(String.Format(_resources.Logging_Driver_Fault_Chanel_Overload, LanguageResource.GetNameByType(_resources, parentInfo.Type), LanguageResource.GetSerialNumberByType(_resources, parentInfo.Type, parentInfo.RetomSN), chanel.Name), Logging.LogLevelEnum.Fatal);
                    break;
                case AnalogChanelStatusEnum.Overheat:
                    Logging.LogWriteLine(String.Format(_resources.Logging_Driver_Fault_Chanel_Overheat, LanguageResource.GetNameByType(_resources, parentInfo.Type), LanguageResource.GetSerialNumberByType(_resources, parentInfo.Type, parentInfo.RetomSN), chanel.Name), Logging.LogLevelEnum.Important);
                    break;
                case AnalogChanelStatusEnum.ExternVoltage:
                    Logging.LogWriteLine(String.Format(_resources.Logging_Driver_Fault_Chanel_ExternVoltage, LanguageResource.GetNameByType(_resources, parentInfo.Type), LanguageResource.GetSerialNumberByType(_resources, parentInfo.Type, parentInfo.RetomSN), chanel.Name), Logging.LogLevelEnum.Important);
                    break;
                // Shutdown, like Overheat and ExternVoltage, is logged at Important, matching the
                // device-level methods.
                case AnalogChanelStatusEnum.Shutdown:
                    Logging.LogWriteLine(String.Format(_resources.Logging_Driver_Fault_Chanel_Shutdown, LanguageResource.GetNameByType(_resources, parentInfo.Type), LanguageResource.GetSerialNumberByType(_resources, parentInfo.Type, parentInfo.RetomSN), chanel.Name), Logging.LogLevelEnum.Important);
                    break;
            }
        }

        #endregion Fault Chanel

        /// <summary>
        /// Таймаут подключения
        /// </summary>
        /// <param name="parent">Драйвер Рэтом</param>
        public static void LoggingFaultConnectTimeOut(this IDriver parent)
        {
            // Reports a connection timeout with the same two-argument template layout; no timeout
            // length is passed.
            Retom parentInfo = parent.Retom;
            _resources = LanguageResource.GetResource();
            Logging.LogWriteLine(String.Format(_resources.Logging_Driver_Fault_Connect_TimeOut, LanguageResource.GetNameByType(_resources, parentInfo.Type), LanguageResource.GetSerialNumberByType(_resources, parentInfo.Type, parentInfo.RetomSN)), Logging.LogLevelEnum.Important);

        }

        /// <summary>
        /// Фрагмент неисправности неизвестен
        /// </summary>
        /// <param name="parent">Драйвер Рэтом</param>
        public static void LoggingFaultUnknown(this IDriver parent)
        {
            // Like the others, the unknown-fault entry still names the device and serial number,
            // so it can be matched to one unit in the log.
            Retom parentInfo = parent.Retom;
            _resources = LanguageResource.GetResource();
            Logging.LogWriteLine(String.Format(_resources.Logging_Driver_Fault_Unknown, LanguageResource.GetNameByType(_resources, parentInfo.Type), LanguageResource.GetSerialNumberByType(_resources, parentInfo.Type, parentInfo.RetomSN)), Logging.LogLevelEnum.Important);

        }

        #endregion Driver
    }
}

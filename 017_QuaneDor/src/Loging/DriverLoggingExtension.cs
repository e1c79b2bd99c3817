/*
 * Logs events reported by a driver at Debug level: process start and stop, discrete output and
 * input changes, ADC and avary text, bank change, results, and watchdog start and stop. Each
 * method reads the driver's Retom, refreshes the shared _resources, and formats a localized
 * template. The device name and serial number come first and the event data follows them. Unlike
 * the command logging classes, lines go straight to the static Logging.LogWriteLine rather than
 * through a RetomLogging instance.
 */
namespace QuaneDor.Loging
{
    using RetBase.Log;
    using QuaneDor.Driver;
    using QuaneDor.Info;
    using QuaneDor.Resources;
    using System;

    internal static class DriverLoggingExtension
    {
        /// <summary>
        /// Overwritten at the start of every method, so it holds the resources fetched by the most
        /// recent call.
        /// </summary>
        private static ILanguageResource _resources = null;

        public static void LoggingStartProcessEvent(this IDriver parent, double time, uint mask)
        {
            // parent.Retom must be non-null; its Type selects both the device name and the serial
            // number format.
            Retom m_eRetom = parent.Retom;

            _resources = LanguageResource.GetResource();
            // time and mask become format arguments 2 and 3, after the device name and serial
            // number.
            Logging.LogWriteLine(String.Format(_resources.Logging_Driver_Start_Event, LanguageResource.GetNameByType(_resources, m_eRetom.Type),
                        LanguageResource.GetSerialNumberByType(_resources, m_eRetom.Type, m_eRetom.RetomSN), time, mask),
                        Logging.LogLevelEnum.Debug);
        }

        public static void LoggingStopProcessEvent(this IDriver parent, double time, uint mask)
        {
            Retom m_eRetom = parent.Retom;

            _resources = LanguageResource.GetResource();
            Logging.LogWriteLine(String.Format(_resources.Logging_Driver_Stop_Event, LanguageResource.GetNameByType(_resources, m_eRetom.Type),
                        LanguageResource.GetSerialNumberByType(_resources, m_eRetom.Type, m_eRetom.RetomSN), time, mask),
                        Logging.LogLevelEnum.Debug);
        }

        public static void LoggingChangeDiscreteOutputEvent(this IDriver parent, short nGroup, ulong dwBinaryOutput)
        {
            Retom m_eRetom = parent.Retom;

            _resources = LanguageResource.GetResource();
            // nGroup and the ulong bit field are passed as numbers, so they print in decimal
            // unless the template gives a format such as {3:X}; a mask of 5 prints as 5 by
            // default.
            Logging.LogWriteLine(String.Format(_resources.Logging_Driver_ChangeDiscreteOutput_Event, LanguageResource.GetNameByType(_resources, m_eRetom.Type),
                        LanguageResource.GetSerialNumberByType(_resources, m_eRetom.Type, m_eRetom.RetomSN), nGroup, dwBinaryOutput),
                        Logging.LogLevelEnum.Debug);
        }

        public static void LoggingChangeDiscreteInputEvent(this IDriver parent, short nGroup, ulong dwBinaryOutput)
        {
            Retom m_eRetom = parent.Retom;

            _resources = LanguageResource.GetResource();
            // The input bits arrive in a parameter named dwBinaryOutput and take the same position
            // as in the output event.
            Logging.LogWriteLine(String.Format(_resources.Logging_Driver_ChangeDiscreteInput_Event, LanguageResource.GetNameByType(_resources, m_eRetom.Type),
                        LanguageResource.GetSerialNumberByType(_resources, m_eRetom.Type, m_eRetom.RetomSN), nGroup, dwBinaryOutput),
                        Logging.LogLevelEnum.Debug);
        }

        public static void LoggingADCEvent(this IDriver parent, string adc)
        {
            Retom m_eRetom = parent.Retom;

            _resources = LanguageResource.GetResource();
            Logging.LogWriteLine(String.Format(_resources.Logging_Driver_ADC_Event, LanguageResource.GetNameByType(_resources, m_eRetom.Type),
                LanguageResource.GetSerialNumberByType(_resources, m_eRetom.Type, m_eRetom.RetomSN), adc),
                Logging.LogLevelEnum.Debug);
        }

        public static void LoggingAvaryEvent(this IDriver parent, string avary)
        {
            Retom m_eRetom = parent.Retom;

            _resources = LanguageResource.GetResource();
            Logging.LogWriteLine(String.Format(_resources.Logging_Driver_Avary_Event, LanguageResource.GetNameByType(_resources, m_eRetom.Type),
                LanguageResource.GetSerialNumberByType(_resources, m_eRetom.Type, m_eRetom.RetomSN), avary),
                Logging.LogLevelEnum.Debug);
        }

        public static void LoggingChangeCurrentBankEvent(this IDriver parent, int index)
        {
            Retom m_eRetom = parent.Retom;

            _resources = LanguageResource.GetResource();
            // index is passed unchanged as argument 2, so it prints exactly as the caller numbers
            // it.
            Logging.LogWriteLine(String.Format(_resources.Logging_Driver_ChangeBunk_Event, LanguageResource.GetNameByType(_resources, m_eRetom.Type),
                        LanguageResource.GetSerialNumberByType(_resources, m_eRetom.Type, m_eRetom.RetomSN), index),
                        Logging.LogLevelEnum.Debug);
        }

        public static void LoggingResultEvent(this IDriver parent, string result)
        {
            Retom m_eRetom = parent.Retom;

            _resources = LanguageResource.GetResource();
            // result is inserted as text after the device arguments, and the same layout holds for
            // the ADC, avary and watchdog start messages.
            Logging.LogWriteLine(String.Format(_resources.Logging_Driver_Result_Event, LanguageResource.GetNameByType(_resources, m_eRetom.Type),
                        LanguageResource.GetSerialNumberByType(_resources, m_eRetom.Type, m_eRetom.RetomSN), result),
                        Logging.LogLevelEnum.Debug);
        }

        public static void LoggingWatchDogStartEvent(this IDriver parent, string result)
        {
            Retom m_eRetom = parent.Retom;

            _resources = LanguageResource.GetResource();
            Logging.LogWriteLine(String.Format(_resources.Logging_Driver_WatchDog_Start_Event, LanguageResource.GetNameByType(_resources, m_eRetom.Type),
                        LanguageResource.GetSerialNumberByType(_resources, m_eRetom.Type, m_eRetom.RetomSN), result),
                       Logging.LogLevelEnum.Debug);
        }

        public static void LoggingWatchDogStopEvent(this IDriver parent, string result, TimeSpan time)
        {
            Retom m_eRetom = parent.Retom;

            _resources = LanguageResource.GetResource();
            // Passes only the Seconds and Milliseconds components of time, not totals: a span of 1
            // minute 2.345 seconds gives 2 and 345, and whole minutes and hours are not printed.
            Logging.LogWriteLine(String.Format(_resources.Logging_Driver_WatchDog_Stop_Event, LanguageResource.GetNameByType(_resources, m_eRetom.Type),
                                LanguageResource.GetSerialNumberByType(_resources, m_eRetom.Type, m_eRetom.RetomSN), result, time.Seconds, time.Milliseconds),
                               Logging.LogLevelEnum.Debug);
        }
    }
}

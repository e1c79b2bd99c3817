/*
 * Logs driver commands that configure the auxiliary DC source, the oscilloscope and the ADC, along
 * with their completions. Each method reads the driver's Retom, refreshes the shared _resources,
 * and formats a localized template. The first two arguments are the device name and serial number
 * for the device type, and any extra value comes after them. Setting commands log at Detaled level
 * and completions at Simple level. The oscilloscope and ADC methods choose an on or an off
 * template from their flag.
 */
namespace QuaneDor.Loging
{
    using QuaneDor.Driver;
    using QuaneDor.Info;
    using QuaneDor.Resources;
    using System;

    internal static class DriverLoggingCommandsExtension
    {
        private static ILanguageResource _resources = null;
        private static RetomLogging _logging = RetomLogging.Log;

        public static void LoggingSetAuxDCOnSettings(this RetomDriver parent, double value)
        {
            // parent.Retom must not be null, because its Type and RetomSN supply both leading
            // format arguments.
            Retom m_eRetom = parent.Retom;

            _resources = LanguageResource.GetResource();
            // value is format argument 2 after name and serial, e.g. name, serial, 12.5;
            // string.Format ignores an argument the template never references, and a template
            // index above 2 throws FormatException.
            _logging.WriteLine(string.Format(_resources.Logging_Driver_Command_SetAuxDCOn, LanguageResource.GetNameByType(_resources, m_eRetom.Type),
                LanguageResource.GetSerialNumberByType(_resources, m_eRetom.Type, m_eRetom.RetomSN), value),
                RetBase.Log.Logging.LogLevelEnum.Detaled);
        }

        public static void LoggingSetAuxDCOffSettings(this RetomDriver parent)
        {
            Retom m_eRetom = parent.Retom;

            _resources = LanguageResource.GetResource();
            _logging.WriteLine(string.Format(_resources.Logging_Driver_Command_SetAuxDCOff, LanguageResource.GetNameByType(_resources, m_eRetom.Type),
                LanguageResource.GetSerialNumberByType(_resources, m_eRetom.Type, m_eRetom.RetomSN)),
                RetBase.Log.Logging.LogLevelEnum.Detaled);
        }

        public static void LoggingSetAuxDCOnComplite(this RetomDriver parent)
        {
            Retom m_eRetom = parent.Retom;

            _resources = LanguageResource.GetResource();
            _logging.WriteLine(string.Format(_resources.Logging_Driver_Command_SetAuxDCOnComplite, LanguageResource.GetNameByType(_resources, m_eRetom.Type),
                        LanguageResource.GetSerialNumberByType(_resources, m_eRetom.Type, m_eRetom.RetomSN)),
                        RetBase.Log.Logging.LogLevelEnum.Simple);
        }

        public static void LoggingSetAuxDCOffComplite(this RetomDriver parent)
        {
            Retom m_eRetom = parent.Retom;

            _resources = LanguageResource.GetResource();
            _logging.WriteLine(string.Format(_resources.Logging_Driver_Command_SetAuxDCOffComplite, LanguageResource.GetNameByType(_resources, m_eRetom.Type),
                        LanguageResource.GetSerialNumberByType(_resources, m_eRetom.Type, m_eRetom.RetomSN)),
                        RetBase.Log.Logging.LogLevelEnum.Simple);
        }

        public static void LoggingSetOscilloscopeSettings(this RetomDriver parent, bool isOn)
        {
            Retom m_eRetom = parent.Retom;

            _resources = LanguageResource.GetResource();

            // Both branches share the device arguments and the log level; only the template
            // differs.
            if (isOn == true)
                _logging.WriteLine(string.Format(_resources.Logging_Driver_Command_SetOscilloscopeOn, LanguageResource.GetNameByType(_resources, m_eRetom.Type),
                    LanguageResource.GetSerialNumberByType(_resources, m_eRetom.Type, m_eRetom.RetomSN)),
                    RetBase.Log.Logging.LogLevelEnum.Detaled);
            else
                _logging.WriteLine(string.Format(_resources.Logging_Driver_Command_SetOscilloscopeOff, LanguageResource.GetNameByType(_resources, m_eRetom.Type),
                    LanguageResource.GetSerialNumberByType(_resources, m_eRetom.Type, m_eRetom.RetomSN)),
                    RetBase.Log.Logging.LogLevelEnum.Detaled);
        }

        public static void LoggingSetADCSettings(this RetomDriver parent, bool isOn, string name)
        {
            Retom m_eRetom = parent.Retom;

            _resources = LanguageResource.GetResource();

            // name follows the device arguments as format argument 2 in both the on and the off
            // template.
            if (isOn == true)
                _logging.WriteLine(string.Format(_resources.Logging_Driver_Command_SetADCOn, LanguageResource.GetNameByType(_resources, m_eRetom.Type),
                    LanguageResource.GetSerialNumberByType(_resources, m_eRetom.Type, m_eRetom.RetomSN), name),
                    RetBase.Log.Logging.LogLevelEnum.Detaled);
            else
                _logging.WriteLine(string.Format(_resources.Logging_Driver_Command_SetADCOff, LanguageResource.GetNameByType(_resources, m_eRetom.Type),
                    LanguageResource.GetSerialNumberByType(_resources, m_eRetom.Type, m_eRetom.RetomSN), name),
                    RetBase.Log.Logging.LogLevelEnum.Detaled);
        }

        public static void LoggingSetOscilloscopeComplite(this RetomDriver parent)
        {
            Retom m_eRetom = parent.Retom;

            _resources = LanguageResource.GetResource();
            // Logged at Simple, like the AuxDC completions, while the matching setting message
            // uses Detaled.
            _logging.WriteLine(string.Format(_resources.Logging_Driver_Command_SetOscilloscopeComplite, LanguageResource.GetNameByType(_resources, m_eRetom.Type),
                        LanguageResource.GetSerialNumberByType(_resources, m_eRetom.Type, m_eRetom.RetomSN)),
                        RetBase.Log.Logging.LogLevelEnum.Simple);
        }
    }
}

/*
 * Writes one fixed localized log line at Message level for each command kind: connect, disconnect,
 * power on, power off, start and stop. Each extension method first refreshes the shared _resources
 * from LanguageResource.GetResource(), then passes the matching resource string to the shared
 * logger. The Commands instance only serves as the extension target, and no value from it enters
 * the message.
 */
namespace QuaneDor.Loging
{
    using QuaneDor.Info.RetomCommands;
    using QuaneDor.Resources;

    internal static class CommandLoggingExtension
    {
        /// <summary>
        /// Shared by every method here and overwritten before each use, so its initial null is
        /// never read.
        /// </summary>
        private static ILanguageResource _resources = null;
        /// <summary>
        /// Assigned once by the static initializer when the class is first used, so a later change
        /// to RetomLogging.Log does not reach this field.
        /// </summary>
        private static RetomLogging _logging = RetomLogging.Log;

        public static void SetLogConnectCommand(this Commands parent)
        {
            _resources = LanguageResource.GetResource();
            _logging.WriteLine(_resources.Logging_Command_Connect, RetBase.Log.Logging.LogLevelEnum.Message);
        }

        public static void SetLogDisconnectCommand(this Commands parent)
        {
            _resources = LanguageResource.GetResource();
            _logging.WriteLine(_resources.Logging_Command_Disconect, RetBase.Log.Logging.LogLevelEnum.Message);
        }

        public static void SetLogPowerOnCommand(this Commands parent)
        {
            _resources = LanguageResource.GetResource();
            _logging.WriteLine(_resources.Logging_Command_PowerOn, RetBase.Log.Logging.LogLevelEnum.Message);
        }

        public static void SetLogPowerOffCommand(this Commands parent)
        {
            _resources = LanguageResource.GetResource();
            _logging.WriteLine(_resources.Logging_Command_PowerOff, RetBase.Log.Logging.LogLevelEnum.Message);
        }

        public static void SetLogStartProcessCommand(this Commands parent)
        {
            _resources = LanguageResource.GetResource();
            _logging.WriteLine(_resources.Logging_Command_Start, RetBase.Log.Logging.LogLevelEnum.Message);
        }

        public static void SetLogStopProcessCommand(this Commands parent)
        {
            _resources = LanguageResource.GetResource();
            _logging.WriteLine(_resources.Logging_Command_Stop, RetBase.Log.Logging.LogLevelEnum.Message);
        }
    }
}

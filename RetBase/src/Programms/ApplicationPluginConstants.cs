/*
 * Holds the program (plugin) types as a nested enum whose members all carry explicit numbers, so
 * reordering them keeps each value.
 */
namespace RetBase.Programms
{
    /// <summary>
    /// Константы плагинов программ
    /// </summary>
    public static class ApplicationPluginConstants
    {
        /// <summary>
        /// Тип программы (плагина)
        /// </summary>
        public enum ProgrammType
        {
            /// <summary>
            /// Undefined is 0, which is the default value of any unset ProgrammType field.
            /// </summary>
            Undefined = 0,
            All = 1,
            Shell = 2,
            TESTAPP = 3,
            Oscilloscope = 4,
            CheckWorkplace = 5,
            Doze = 6,
            FavoriteApp = 7,
            LastUsedApp = 8,
            WorkGroup = 9,
        }
    }
}

/*
 * GetResource returns a new resource object on every call and chooses it by the exact culture
 * name: "en-US" gives the English class, while "en-GB", any other name and a null culture all give
 * the Russian one.
 */
using System.Globalization;
using RetBase.Tools;

namespace DranoVan.Threading.Communication.Resources
{
    /// <summary>
    /// Strings of the pipe messaging in the current language: English for "en-US", else Russian.
    /// </summary>
    internal static class LanguageResource
    {
        private class English : ILanguageResource
        {
            public string SetRetomConfigCommand_ErrorTitle { get { return "Device settings"; } }
            public string SetRetomConfigCommand_IsNotMaster { get { return "Only the program that controls the devices may change their settings."; } }
        }

        private class Russian : ILanguageResource
        {
            public string SetRetomConfigCommand_ErrorTitle { get { return "Настройка приборов"; } }
            public string SetRetomConfigCommand_IsNotMaster { get { return "Изменять настройки приборов может только программа, управляющая ими."; } }
        }

        public static ILanguageResource GetResource(CultureInfo culture = null)
        {
            // When no culture is passed, the thread default from LocalizationClassBase decides; if
            // that is null too, the Russian strings come back.
            if (culture == null)
                culture = LocalizationClassBase.DefaultThreadCurrentCulture;
            if (culture != null && culture.Name == "en-US")
                return new English();
            return new Russian();
        }
    }
}

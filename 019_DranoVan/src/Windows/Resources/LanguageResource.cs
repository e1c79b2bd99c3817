/*
 * Returns the string table for a culture, caching one instance in a static field and replacing it
 * only when the needed language differs from the cached one.
 */
using System.Globalization;

using RetBase.Tools;

namespace DranoVan.Windows.Resources
{
    class LanguageResource
    {
        static ILanguageResource _resource;

        public static ILanguageResource GetResource(CultureInfo culture = null)
        {
            // A null culture falls back to LocalizationClassBase.DefaultThreadCurrentCulture.
            if(culture == null)
            {
                culture = LocalizationClassBase.DefaultThreadCurrentCulture;
            }

            var strCulture = culture.Name;
            // Only the exact name en-US selects English; any other culture, en-GB included, gets
            // the Russian table.
            switch(strCulture)
            {
                case "en-US":
                    if(_resource == null || 
                        _resource.GetType() != typeof(DranoVan.Windows.Resources.en_US.EnglishLanguageResource))
                    {
                        _resource = new DranoVan.Windows.Resources.en_US.EnglishLanguageResource();
                    }
                    break;
                default:
                    if (_resource == null ||
                        _resource.GetType() != typeof(DranoVan.Windows.Resources.ru_RU.RussianLanguageResource))
                    {
                        _resource = new DranoVan.Windows.Resources.ru_RU.RussianLanguageResource();
                    }
                    break;
            }

            return _resource;
        }

    }
}

/*
 * Chooses a per-culture set of UI and log strings and adds extension helpers that turn device and
 * discrete I/O enum values into display text. GetResource caches one ILanguageResource instance
 * and replaces it only when the requested culture maps to the other implementation class, so
 * repeated calls for one culture reuse the same object. The extension methods read properties of
 * that instance and fall back to the enum member name for values they do not map.
 */
using System.Globalization;
using QuaneDor.Resources.en_US;
using QuaneDor.Resources.ru_RU;
using RetEnums = QuaneDor.Info.Base;
using RetBaseTools = RetBase.Tools.LocalizationClassBase;

namespace QuaneDor.Resources
{
    public static class LanguageResource
    {
        #region Поля

        /// <summary>
        /// Shared cache for all callers; it is replaced, never modified, when the culture switches
        /// language.
        /// </summary>
        private static ILanguageResource _resource;

        #endregion

        #region Методы

        public static ILanguageResource GetResource(CultureInfo culture = null)
        {
            // A null culture falls back to RetBaseTools.DefaultThreadCurrentCulture, whose Name
            // the switch then reads.
            if (culture == null)
                culture = RetBaseTools.DefaultThreadCurrentCulture;

            // Exact name match: "en-US" gets English, while "en-GB", the invariant culture's empty
            // name and every other name reach the default branch, which is Russian.
            switch (culture.Name)
            {
                case "en-US":
                    {
                        // Comparing types, not just testing for null, lets a cached Russian
                        // instance be replaced when English is asked for; alternating cultures
                        // therefore build a new object on each switch.
                        if (_resource == null || _resource.GetType() != typeof(EnglishLanguageResource))
                            _resource = new EnglishLanguageResource();

                        break;
                    }
                case "ru-RU":
                default:
                    {
                        if (_resource == null || _resource.GetType() != typeof(RussianLanguageResource))
                            _resource = new RussianLanguageResource();

                        break;
                    }
            }

            return _resource;
        }

        #region Toolsl

        /// <summary>
        /// Получить наименование по типу созданного РЕТОМ.
        /// </summary>
        /// <param name="parent">Родительский элемент.</param>
        /// <param name="type">Тип РЕТОМ.</param>
        /// <returns>Имя типа РЕТОМ.</returns>
        public static string GetNameByType(this ILanguageResource parent, RetEnums.RetomTypeEnum type)
        {
            // Variants share names: Retom52 and Retom54 get the Retom51 text, and Retom62 gets the
            // Retom61 text; unmapped values return their enum member name untranslated.
            switch (type)
            {
                case RetEnums.RetomTypeEnum.Retom51:
                case RetEnums.RetomTypeEnum.Retom52:
                case RetEnums.RetomTypeEnum.Retom54:
                    return parent.Retom51;
                case RetEnums.RetomTypeEnum.Retom61:
                case RetEnums.RetomTypeEnum.Retom62:
                    return parent.Retom61;
                case RetEnums.RetomTypeEnum.Retom71:
                    return parent.Retom71;
                case RetEnums.RetomTypeEnum.Retom61850:
                    return parent.Retom61850;
                default:
                    return type.ToString();
            }
        }

        /// <summary>
        /// Получить описание серийного номера РЕТом, если у РЕТОМа
        /// серийный номер равен 0, то на основании типа РЕТОМа получить описание.
        /// </summary>
        /// <param name="parent">Родительский элемент.</param>
        /// <param name="type">Тип РЕТОМа.</param>
        /// <param name="SN">Серийный номер РЕТОМа.</param>
        public static string GetSerialNumberByType(this ILanguageResource parent, RetEnums.RetomTypeEnum type,
                                                   int SN)
        {
            // Only a positive serial is printed, e.g. 3120 gives "3120"; zero and negatives fall
            // through to a fixed, unlocalized range chosen by type, e.g. 0 with Retom62 gives
            // "2000-x".
            if (SN > 0)
                return SN.ToString();

            switch (type)
            {
                case RetEnums.RetomTypeEnum.Retom51:
                    return "1-2999";
                case RetEnums.RetomTypeEnum.Retom52:
                    return "3000 - 3999";
                case RetEnums.RetomTypeEnum.Retom54:
                    return "4000-x";
                case RetEnums.RetomTypeEnum.Retom61:
                    return "1- 1999";
                case RetEnums.RetomTypeEnum.Retom62:
                    return "2000-x";
                case RetEnums.RetomTypeEnum.Retom71:
                    return "1-x";
                case RetEnums.RetomTypeEnum.Retom61850:
                    return "1-x";
                // Positive serials never print as "-1", so this value marks a type with no known
                // range.
                default:
                    return "-1";
            }
        }

        /// <summary>
        /// Получить описание выходного дискретного выхода.
        /// </summary>
        /// <param name="parent">Родительский элемент.</param>
        /// <param name="type">Тип дискретного выхода.</param>
        /// <returns>Описание типа дискретого выхода.</returns>
        public static string GetDiscreteOutputType(this ILanguageResource parent, RetEnums.DigitalIOTypeEnum type)
        {
            switch (type)
            {
                // None maps to DiscreteType_None, an empty string in both shown implementations.
                case RetEnums.DigitalIOTypeEnum.None:
                    return parent.DiscreteType_None;
                case RetEnums.DigitalIOTypeEnum.Fast:
                    return parent.DiscreteType_Fast;
                case RetEnums.DigitalIOTypeEnum.Relay:
                    return parent.DiscreteType_Relay;
                case RetEnums.DigitalIOTypeEnum.Virtual:
                    return parent.DiscreteType_Virtual;
                case RetEnums.DigitalIOTypeEnum.Ret6432:
                    return parent.DiscreteType_Ret6432;
                case RetEnums.DigitalIOTypeEnum.Ret61850:
                    return parent.DiscreteType_Ret61850;
                case RetEnums.DigitalIOTypeEnum.Retom61850:
                    return parent.DiscreteType_Retom61850;
                default:
                    return type.ToString();
            }
        }

        /// <summary>
        /// Получить описание входного дискретного выхода.
        /// </summary>
        /// <param name="parent">Родительский элемент.</param>
        /// <param name="type">Тип дискретного выхода.</param>
        /// <returns>Описание типа дискретного выхода.</returns>
        public static string GetDiscreteInputType(this ILanguageResource parent, RetEnums.DigitalIOTypeEnum type)
        {
            // Input labels reuse the output ones, but Fast is turned into None first, so a Fast
            // input gets the empty None text while Relay still gives "Relay" in English.
            return parent.GetDiscreteOutputType(type == RetEnums.DigitalIOTypeEnum.Fast
                                                    ? RetEnums.DigitalIOTypeEnum.None
                                                    : type);
        }

        #endregion

        #endregion
    }
}

/*
 * Resource dictionary that redirects its Source to the currently selected template before loading.
 * When Source is set, it loads the dictionary named by LocalizationClassBase.Template and reads
 * that dictionary's ResourceDictionaryName string. If the requested URI does not already contain
 * that name, every "Template-" segment in the URI is replaced with it. Any step that fails to
 * produce a valid URI or name leaves the requested value unchanged.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using RetBase.Tools;

namespace DranoVan.Windows
{
    /// <summary>
    /// Словарь ресурсов из Шаблона
    /// </summary>
    public class TemplateSharedResourceDictionary : SharedResourceDictionary
    {
        /// <summary>
        /// Matches "Template-" followed by letters, digits or underscores, for example
        /// "Template-Light".
        /// </summary>
        private const string Pattern = @"(Template-[\w]*)";
       
        /// <summary>
        /// Инициализация класса
        /// </summary>
        public TemplateSharedResourceDictionary()
        {
            
        }
        /// <summary>
        /// Инициализация класса
        /// </summary>
        static TemplateSharedResourceDictionary()
        {
            // Runs once, the first time the type is used, so the handler is subscribed a single
            // time.
            LocalizationClassBase.TemplateChangedEvent += new EventHandler(LocalizationClassBase_TemplateChangedEvent);
        }

        /// <summary>
        /// Hides the base property, so only assignments made through this type are rewritten; a
        /// base-typed reference loads the URI as given.
        /// </summary>
        public new Uri Source
        {
            get
            {
                return base.Source;
            }
            set
            {
                string fileTemplate = LocalizationClassBase.Template;
                Uri globalUri;
                // TryCreate returns false for a null or malformed template path, and the value is
                // then loaded unchanged.
                if (Uri.TryCreate(fileTemplate, UriKind.RelativeOrAbsolute, out globalUri))
                {
                    // Every Source assignment loads the template dictionary again to read its
                    // name.
                    SharedResourceDictionary template = new SharedResourceDictionary { Source = globalUri }; //Открываем стандартный шаблон
                    if (template != null)
                    {
                        string templateName = template["ResourceDictionaryName"] as string;
                        if (!String.IsNullOrEmpty(templateName))
                        {
                            // With value "/Themes/Template-Light/Buttons.xaml" and template name
                            // "Template-Dark", the regex replace gives
                            // "/Themes/Template-Dark/Buttons.xaml".
                            if (!value.OriginalString.Contains(templateName))
                            {
                                string sValue = value.OriginalString.ToString();
                                Regex regex = new Regex(Pattern);
                                string result = regex.Replace(sValue, templateName);
                                Uri newValue;
                                // If the rewritten text is not a valid URI, the original value is
                                // kept.
                                if (Uri.TryCreate(result, UriKind.RelativeOrAbsolute, out newValue))
                                {
                                    value = newValue;
                                }
                            }
                        }
                    }
                }
                base.Source = value;
            }
        }

        private static void LocalizationClassBase_TemplateChangedEvent(object sender, EventArgs e)
        {
        }
    }
}

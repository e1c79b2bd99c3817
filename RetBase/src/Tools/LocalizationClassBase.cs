using System;
using System.Globalization;
using System.Threading;

namespace RetBase.Tools
{
    /// <summary>
    /// Общие для всей программы язык и шаблон оформления. Смена языка или шаблона сообщается
    /// событиями LanguageChangedEvent / TemplateChangedEvent; наследники перестраивают по ним ресурсы.
    /// </summary>
    public class LocalizationClassBase
    {
        static string _language = Thread.CurrentThread.CurrentCulture.Name;
        static string _template;

        public static event EventHandler LanguageChangedEvent;

        public static event EventHandler TemplateChangedEvent;

        /// <summary>
        /// Культура для новых потоков и ресурсов по умолчанию
        /// </summary>
        public static CultureInfo DefaultThreadCurrentCulture
        {
            get { return CultureInfo.DefaultThreadCurrentCulture ?? Thread.CurrentThread.CurrentCulture; }
            set
            {
                CultureInfo.DefaultThreadCurrentCulture = value;
                CultureInfo.DefaultThreadCurrentUICulture = value;
            }
        }

        /// <summary>
        /// Текущий язык ("ru-RU", "en-US")
        /// </summary>
        public static string Language
        {
            get { return _language; }
            set { SetLanguage(null, value); }
        }

        /// <summary>
        /// Путь к файлу текущего шаблона оформления
        /// </summary>
        public static string Template
        {
            get { return _template; }
            set { SetTemplate(null, value); }
        }

        /// <summary>
        /// Шаблон, уже применённый этим объектом
        /// </summary>
        protected string LocalTemplate { get; set; }

        public static void SetLanguage(object sender, string language)
        {
            if (_language == language)
                return;
            _language = language;
            EventHandler handler = LanguageChangedEvent;
            if (handler != null)
                handler(sender, EventArgs.Empty);
        }

        public static string GetLanguage()
        {
            return _language;
        }

        public static void SetTemplate(object sender, string template)
        {
            if (_template == template)
                return;
            _template = template;
            EventHandler handler = TemplateChangedEvent;
            if (handler != null)
                handler(sender, EventArgs.Empty);
        }

        public static string GetTemplate()
        {
            return _template;
        }

        /// <summary>
        /// Установить шаблон; isForce - сообщить о смене, даже если шаблон тот же
        /// </summary>
        public void SetTemplate(string template, bool isForce)
        {
            if (_template == template && !isForce)
                return;
            _template = template;
            EventHandler handler = TemplateChangedEvent;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}

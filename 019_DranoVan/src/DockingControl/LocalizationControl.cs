using System;
using System.Reflection;
using System.Windows.Controls;
using DranoVan.Tools;

namespace DranoVan.DockingControl
{
    /// <summary>
    /// Content control that loads the language and style dictionaries merged into its
    /// resources, and tells which of its properties are saved with the settings.
    /// </summary>
    public class LocalizationControl : ContentControl
    {
        protected LocalizationClass RetLocalization;
        protected StyleClass RetStyle;

        /// <summary>
        /// Folder of the control's language dictionaries (set before the control is initialized).
        /// </summary>
        public string BaseLocalizationURIPath { get; set; }

        protected override void OnInitialized(EventArgs e)
        {
            RetLocalization = new LocalizationClass(this.Resources);
            RetStyle = new StyleClass(this.Resources);
            if (BaseLocalizationURIPath != null)
                RetLocalization.SetBaseResourcesDirectory(BaseLocalizationURIPath);
            RetLocalization.LoadLanguage();

            base.OnInitialized(e);
        }

        /// <summary>
        /// True when the property of that name is marked XmlSerializable.
        /// </summary>
        public bool IsSerialize(string propertyName)
        {
            foreach (PropertyInfo property in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.Name == propertyName && property.IsDefined(typeof(XmlSerializableAttribute), true))
                    return true;
            }
            return false;
        }
    }
}

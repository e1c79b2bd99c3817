using System.Configuration;
using System.Drawing;

namespace DiagramsOscilograms.Properties
{
    /// <summary>
    /// Пользовательские настройки: положение и размер главного окна.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so concurrent reads and writes of settings are locked.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0, 0")]
        public Point w_location
        {
            // The default strings "0, 0" and "1024, 768" are converted to Point and Size on first
            // read.
            get { return (Point)this["w_location"]; }
            set { this["w_location"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1024, 768")]
        public Size w_size
        {
            get { return (Size)this["w_size"]; }
            set { this["w_size"] = value; }
        }
    }
}

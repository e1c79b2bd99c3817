/*
 * Holds the drawing style of one chart line (name, solid brush, thickness and dash pattern)
 * together with a classification from SettingsModel. The two constructors differ only in which
 * classification they fill. The one given a SettingsModel.Type sets Type, the one given a
 * SettingsModel.SettingType sets Settingtype, and the field not set keeps its enum default.
 */
using DranoVan;
using System;
using System.Windows.Controls;

namespace DalriRex.GraphView
{
    public class ArchiveSetting
    {
        private String name;
        private System.Windows.Media.SolidColorBrush brush;
        private Double thikness;
        /// <summary>
        /// Exposed through a getter only, so the dash pattern is fixed at construction; DashArray
        /// hands back the same collection instance the caller passed in.
        /// </summary>
        private System.Windows.Media.DoubleCollection dasharray;
        private SettingsModel.Type _type;
        private SettingsModel.SettingType _settingtype;

        /// <summary>
        /// The compiler picks this overload when the last argument is a SettingsModel.Type;
        /// Settingtype stays at its default.
        /// </summary>
        public ArchiveSetting(string name, System.Windows.Media.SolidColorBrush brush,double thikness, System.Windows.Media.DoubleCollection dasharray, SettingsModel.Type _type)
        {
            this.name = name;
            this.brush = brush;
            this.dasharray = dasharray;
            this.thikness = thikness;
            this._type = _type;

        }
        /// <summary>
        /// Picked for a SettingsModel.SettingType argument; it fills Settingtype and leaves Type at
        /// its default.
        /// </summary>
        public ArchiveSetting(string name, System.Windows.Media.SolidColorBrush brush, double thikness, System.Windows.Media.DoubleCollection dasharray, SettingsModel.SettingType _type)
        {
            this.name = name;
            this.brush = brush;
            this.dasharray = dasharray;
            this.thikness = thikness;
            this._settingtype = _type;

        }

        public String Name
        {
            get { return name; }
            set { name = value; }
        }
        public System.Windows.Media.SolidColorBrush Brush
        {
            get { return brush; }
            set { brush = value; }
        }
        public Double Thikness
        {
            get { return thikness; }
            set { thikness = value; }
        }

        public System.Windows.Media.DoubleCollection DashArray
        {
            get { return dasharray; }
        }

        public SettingsModel.Type Type
        {
            get { return _type; }
            set { _type = value; }
        }

        //тип настройки
        public SettingsModel.SettingType Settingtype
        {
            get { return _settingtype; }
            set { _settingtype = value; }
        }
       
    }
}

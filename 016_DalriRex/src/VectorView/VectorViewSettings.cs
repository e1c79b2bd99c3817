using DranoVan.Tools;
using System;
using System.Windows;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace DalriRex.VectorView
{
    public class VectorViewSettings : SettingsNode
    {
        private string _itemsBindingPath;
        public string ItemsBindingPath
        {
            get { return _itemsBindingPath; }
            set
            {
                // The inequality check keeps repeated writes of the same string from raising
                // PropertyChanged again.
                if (_itemsBindingPath != value)
                {
                    _itemsBindingPath = value;
                    RaisePropertyChanged("ItemsBindingPath");
                }
            }
        }

        
 

        /// <summary>
        /// Nullable, so this setting can be left unset. The lifted comparison counts null and a
        /// number as different, so a change from null to 1.0 still notifies.
        /// </summary>
        private double? _maxU;
        public double? MaxU
        {
            get { return _maxU; }
            set
            {
                if (_maxU != value)
                {
                    _maxU = value;
                    RaisePropertyChanged("MaxU");
                }
            }
        }

        private double? _maxI;
        public double? MaxI
        {
            get { return _maxI; }
            set
            {
                if (_maxI != value)
                {
                    _maxI = value;
                    RaisePropertyChanged("MaxI");
                }
            }
        }


        private string _dataContextBindingPath;
        public string DataContextBindingPath
        {
            get { return _dataContextBindingPath; }
            set
            {
                if (_dataContextBindingPath != value)
                {
                    _dataContextBindingPath = value;
                    RaisePropertyChanged("DataContextBindingPath");
                }
            }
        }

        private bool? _isRadian;
        public bool? IsRadian
        {
            get { return _isRadian; }
            set
            {
                if (_isRadian != value)
                {
                    _isRadian = value;
                    RaisePropertyChanged("IsRadian");
                }
            }
        }


        /// <summary>
        /// All five values use the Global type, even though the constructor passes User to the
        /// base.
        /// </summary>
        public override void SaveNode()
        {
            SaveValue(ItemsBindingPath, "ItemsBindingPath", SettingsTypeEnum.Global);
            SaveValue(MaxU, "MaxU", SettingsTypeEnum.Global);
            SaveValue(MaxI, "MaxI", SettingsTypeEnum.Global);
            SaveValue(DataContextBindingPath, "DataContextBindingPath", SettingsTypeEnum.Global);
            SaveValue(IsRadian, "IsRadian", SettingsTypeEnum.Global);
        }

        public override bool LoadNode()
        {
            // Starts true and goes by reference into all five LoadValue calls, so the result
            // covers the five reads together. Only LoadValue can clear it.
            bool founded = true;

            // The current value goes in as an argument, and whatever comes back is assigned
            // through the setter, which notifies only on a real change.
            ItemsBindingPath = LoadValue<String>("ItemsBindingPath", SettingsTypeEnum.Global, ItemsBindingPath, ref founded);
            MaxU = LoadValue<double?>("MaxU", SettingsTypeEnum.Global, MaxU, ref founded);
            MaxI = LoadValue<double?>("MaxI", SettingsTypeEnum.Global, MaxI, ref founded);
            DataContextBindingPath = LoadValue<String>("DataContextBindingPath", SettingsTypeEnum.Global, DataContextBindingPath, ref founded);
            IsRadian = LoadValue<bool?>("IsRadian", SettingsTypeEnum.Global, IsRadian, ref founded);

            return founded;
        }

        public VectorViewSettings()
            : base(SettingsTypeEnum.User)
        { }
    }
}

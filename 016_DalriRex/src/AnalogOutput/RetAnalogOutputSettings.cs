/*
 * Keeps the analog output view's settings as a settings node: the data source type, the mode, the
 * read-only flag and the items and data-context binding paths. Its properties raise change
 * notifications only when a value actually changes. SaveNode writes the five values, and LoadNode
 * reads them back under the same keys, both with the user settings type.
 */
using DalriRex.AnalogOutput.Base;
using QuaneDor.Info.Base;
using DranoVan.Tools;

namespace DalriRex.AnalogOutput
{
    internal class RetAnalogOutputSettings : SettingsNode
    {
        #region fields
        private SourceTypeEnum _AnalogDataType;
        private AnalogModeEnum _Mode;
        private bool _ReadOnly;
        private string _ItemsBindingPath;
        private string _DataContextBindingPath;
        #endregion

        /// <summary>
        /// The node itself is created with the global settings type, which is separate from the
        /// user type given to each stored value.
        /// </summary>
        public RetAnalogOutputSettings()
            : base(SettingsTypeEnum.Global)
        {
        }

        #region properties

        public SourceTypeEnum AnalogDataType
        {
            get { return _AnalogDataType; }
            set { if (_AnalogDataType != value) { _AnalogDataType = value; RaisePropertyChanged("AnalogDataType"); } }
        }

        public AnalogModeEnum Mode
        {
            get { return _Mode; }
            set { if (_Mode != value) { _Mode = value; RaisePropertyChanged("Mode"); } }
        }

        public bool ReadOnly
        {
            get { return _ReadOnly; }
            set { if (_ReadOnly != value) { _ReadOnly = value; RaisePropertyChanged("ReadOnly"); } } 
        }

        public string ItemsBindingPath
        {
            get { return _ItemsBindingPath; }
            set { if (_ItemsBindingPath != value) { _ItemsBindingPath = value; RaisePropertyChanged("ItemsBindingPath"); } } 
        }

        public string DataContextBindingPath
        {
            get { return _DataContextBindingPath; }
            set { if (_DataContextBindingPath != value) { _DataContextBindingPath = value; RaisePropertyChanged("DataContextBindingPath"); } }
        }
        #endregion

        /// <summary>
        /// The key strings must stay identical to those in LoadNode, or a saved value would not be
        /// found when loading.
        /// </summary>
        public override void SaveNode()
        {
            SaveValue(AnalogDataType, "AnalogDataType", SettingsTypeEnum.User);
            SaveValue(Mode, "Mode", SettingsTypeEnum.User);
            SaveValue(ReadOnly, "ReadOnly", SettingsTypeEnum.User);
            SaveValue(ItemsBindingPath, "ItemsBindingPath", SettingsTypeEnum.User);
            SaveValue(DataContextBindingPath, "DataContextBindingPath", SettingsTypeEnum.User);
        }

        public override bool LoadNode()
        {
            // retval is passed by reference through all five LoadValue calls, so the single result
            // returned reflects every one of them.
            bool retval = true;
            AnalogDataType = LoadValue("AnalogDataType", SettingsTypeEnum.User, AnalogDataType, ref retval);
            Mode = LoadValue("Mode", SettingsTypeEnum.User, Mode, ref retval);
            ReadOnly = LoadValue("ReadOnly", SettingsTypeEnum.User, ReadOnly, ref retval);
            ItemsBindingPath = LoadValue("ItemsBindingPath", SettingsTypeEnum.User, ItemsBindingPath, ref retval);
            DataContextBindingPath = LoadValue("DataContextBindingPath", SettingsTypeEnum.User, DataContextBindingPath, ref retval);

            // Raised explicitly so that listeners of AnalogDataType are notified after every load.
            // When the loaded value equals the current one, the setter alone stays silent.
            RaisePropertyChanged("AnalogDataType");           

            return retval;
        }
    }
}

/*
 * Keeps two binding-path strings as a settings node that raises property-change notifications only
 * on real changes. SaveNode writes both values under fixed keys, and LoadNode reads the same keys
 * back and reports through its return value whether every key was found.
 */
using DranoVan.Tools;
using System.Windows;

namespace DalriRex.GraphView
{
    public class GraphViewSettings : SettingsNode
    {
        /// <summary>
        /// The node is registered as Global, while SaveNode and LoadNode store and read each value
        /// with the Local type.
        /// </summary>
        public GraphViewSettings() : base(SettingsTypeEnum.Global)
        {
        }

        #region properties
        private string _itemsbindingpath;
        /// <summary>
        /// Путь 
        /// </summary>
        public string ItemsBindingPath { get => _itemsbindingpath; set { if (_itemsbindingpath != value) { _itemsbindingpath = value; RaisePropertyChanged("ItemsBindingPath"); } } }

        private string _datacontextbindingpath;
        /// <summary>
        /// Путь
        /// </summary>
        public string DataContextBindingPath { get => _datacontextbindingpath; set { if (_datacontextbindingpath != value) { _datacontextbindingpath = value; RaisePropertyChanged("DataContextBindingPath"); } } }
        #endregion

        public override void SaveNode()
        {
            // The key strings here must match those in LoadNode exactly, or a saved value is never
            // found on load.
            SaveValue(ItemsBindingPath, "ItemsBindingPath", SettingsTypeEnum.Local);
            SaveValue(DataContextBindingPath, "DataContextBindingPath", SettingsTypeEnum.Local);
        }

        /// <summary>
        /// allLoaded is passed to each LoadValue, and the current property value is given as the default
        /// when a key cannot be read.
        /// </summary>
        public override bool LoadNode()
        {
            bool allLoaded = true;
            ItemsBindingPath = LoadValue<string>("ItemsBindingPath", SettingsTypeEnum.Local, ItemsBindingPath, ref allLoaded);
            DataContextBindingPath = LoadValue<string>("DataContextBindingPath", SettingsTypeEnum.Local, DataContextBindingPath, ref allLoaded);
            // False when at least one of the two keys could not be read; the properties still hold
            // usable values in that case.
            return allLoaded;
        }
    }
}

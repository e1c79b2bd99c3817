/*
 * Pairs a key with an ItemPath binding and raises StructureChanged when the key is set or when the
 * binding's path changes.
 */
using System.ComponentModel;
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Structure.Nodable.Paths;


namespace Ralvevel.Frameworks.Relay.Models.Paths
{
    [TypeConverter(typeof(HierarchicalValuePathTypeConverter))]
    public class HierarchicalValuePath : NotificationBaseStructure
    {
        private string _Key;
        /// <summary>
        /// The constructor replaces this initial ItemPath, and only the replacement gets the
        /// PathChanged handler.
        /// </summary>
        private readonly ItemPath _Binding = new ItemPath(null, null);

        public HierarchicalValuePath(string key = "key", string path = null)
        {
            this._Key = key;
            this._Binding = new ItemPath(null, path);
            // The subscription lets edits made through Binding mark this object's structure as
            // changed, even though Binding itself cannot be reassigned.
            this._Binding.PathChanged += new NodePathChangedEventHandler(Binding_PathChanged);
        }

        public string Key
        {
            get
            {
                return this._Key;
            }
            set
            {
                this.SetStructureProperty("Key", value, ref this._Key);
            }
        }

        public ItemPath Binding
        {
            get
            {
                return this._Binding;
            }
        }

        private void Binding_PathChanged(object sender, NodePathChangedArgs e)
        {
            this.OnStructureChanged();
        }
    }
}

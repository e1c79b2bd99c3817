/*
 * Extends MeasureObject with a Description string property whose identifier and localized texts
 * are derived from a key. The two dictionary overrides cache one identifier dictionary and one
 * descriptor dictionary per key in static maps. All instances built with the same key therefore
 * share these objects. Init then takes the Description entries from both dictionaries to create
 * the property.
 */
using System.Collections.Generic;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Properties;
using Ralvevel.Frameworks.Relay.Models.Measures;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units
{
    public class MeasureKeyObject : MeasureObject
    {
        public MeasureKeyObject(UnitableManagerObject manager, string idPrefix = "", string descriptionPrefix = "")
            : base(manager, idPrefix, descriptionPrefix, false)
        { }

        /// <summary>
        /// Static caches shared by every MeasureKeyObject; an entry is created on the first lookup
        /// for its key and this class never removes one.
        /// </summary>
        protected static readonly Dictionary<string, NodeIdentiferKeyDictionary> IdentiferKeyBase = new Dictionary<string, NodeIdentiferKeyDictionary>();
        protected static readonly Dictionary<string, DescriptorDictionary> DescriptorKeyBase = new Dictionary<string, DescriptorDictionary>();

        public StringProperty Description
        {
            get; protected set;
        }


        protected override NodeIdentiferDictionary GetIdentiferDictionary(string key)
        {
            NodeIdentiferKeyDictionary result;
            if (!IdentiferKeyBase.TryGetValue(key, out result))
            {
                result = new NodeIdentiferKeyDictionary(key);
                IdentiferKeyBase.Add(key, result);
            }
            return result;
        }

        protected override DescriptorDictionary GetDescriptorDictionary(string key)
        {
            DescriptorDictionary result;
            if (!DescriptorKeyBase.TryGetValue(key, out result))
            {
                // Created as DescriptorKeyDictionary but stored under the base type, and Init
                // casts it back.
                result = new DescriptorKeyDictionary(key);
                DescriptorKeyBase.Add(key, result);
            }
            return result;
        }

        protected override void Init(NodeIdentiferDictionary idDic, DescriptorDictionary descDic)
        {
            base.Init(idDic, descDic);

            // Init relies on receiving the dictionaries built by the two overrides above; any
            // other type makes these as casts yield null, and the next statement then throws
            // NullReferenceException.
            NodeIdentiferKeyDictionary idKey = idDic as NodeIdentiferKeyDictionary;
            DescriptorKeyDictionary descKey = descDic as DescriptorKeyDictionary;

            this.Description = new StringProperty(idKey.Description, descKey.Description, descKey.DescriptionExtended, null, true, true, false);
        }

        protected class NodeIdentiferKeyDictionary : NodeIdentiferDictionary
        {
            public readonly NodeIdentifer Description;

            public NodeIdentiferKeyDictionary(string key)
                : base(key)
            {
                // For the key Main the identifier text becomes MainMeasureDescription.
                Description = new NodeIdentifer(key + "MeasureDescription");
            }
        }

        protected class DescriptorKeyDictionary : DescriptorDictionary
        {
            public readonly LocalString Description;
            public readonly LocalString DescriptionExtended;

            public DescriptorKeyDictionary(string key)
                : base(key)
            {
                // Both texts are copies taken with the key followed by the {0} placeholder, one
                // from the common descriptor and one from the extended measure descriptor.
                Description = BaseLocalization.Common.Descriptor().Copy(key + "{0}");
                DescriptionExtended = BaseLocalization.Measures.DescriptorExt().Copy(key + "{0}");
            }
        }
    }
}

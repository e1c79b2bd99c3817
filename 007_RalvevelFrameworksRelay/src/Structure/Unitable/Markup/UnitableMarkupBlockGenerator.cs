/*
 * Keeps one markup text block that is never null and reports any change to it as a structure
 * change of its owner. Setting Block to null stores a new empty text instead, and the change is
 * reported at once.
 */
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Text;
using System;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Markup
{
    public abstract class UnitableMarkupBlockGenerator : NotificationBaseStructure
    {
        private RichFormatedText _Block;

        protected UnitableMarkupBlockGenerator()
        {
            // The constructor registers the same change handler as the Block setter, so edits to
            // the initial empty block are reported as well.
            StructureHelper.SetValue(ref _Block, Block_StructureChanged, new RichFormatedText(), null);
        }

        public RichFormatedText Block
        {
            get { return _Block; }
            set
            {
                if (_Block != value)
                {
                    StructureHelper.SetValue(ref _Block, Block_StructureChanged, value ?? new RichFormatedText(), null);
                    OnStructureChanged();
                }
            }
        }

        private void Block_StructureChanged(object sender, EventArgs e)
        {
            OnStructureChanged();
        }
    }
}

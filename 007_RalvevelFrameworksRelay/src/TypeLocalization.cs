/*
 * Abstract source of per-key localized category and description texts; both maps are null unless a
 * subclass overrides them, so callers must check for null.
 */
using System.Collections.Generic;

namespace Ralvevel.Frameworks.Relay
{
    public abstract class TypeLocalization
    {
        protected TypeLocalization()
        {
        }

        public virtual Dictionary<string, LocalString> Category
        {
            get
            {
                return null;
            }
        }

        public virtual Dictionary<string, LocalString> Description
        {
            get
            {
                return null;
            }
        }
    }
}

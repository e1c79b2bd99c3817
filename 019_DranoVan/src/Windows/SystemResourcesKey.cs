/*
 * Two WPF resource-key types, each identified by a SystemResourceKeyID value and compared on that
 * id alone. SystemResourceKey reports no assembly. SystemThemeKey reports the assembly that
 * defines FrameworkElement, which tells WPF whose theme dictionaries to search for the key. The
 * static properties on SystemResourceKey create one SystemThemeKey per style id on first access
 * and cache it, so repeated lookups get the same instance.
 */
using System.Reflection;
using System.Windows;

namespace DranoVan.Windows
{
        internal class SystemResourceKey : ResourceKey
        {
            private SystemResourceKeyID _id;

            public override Assembly Assembly
            {
                // A null assembly ties the key to no particular assembly's theme dictionary.
                get { return null; }
            }

            public override bool Equals(object o)
            {
                SystemResourceKey that = o as SystemResourceKey;
                // Equal only to another SystemResourceKey with the same id; a SystemThemeKey with
                // the same id is a different type and never compares equal.
                return ((that != null) && (that._id == _id));
            }
            public override int GetHashCode()
            {
                // Uses the enum's integer value, so keys that are equal by id also hash alike.
                return (int)_id;
            }
            public override string ToString()
            {
                return _id.ToString();
            }

            /// <summary>
            /// Each cache stays null until its property is first read.
            /// </summary>
            private static SystemThemeKey _cacheControlMouseOnFocusStyle;
            private static SystemThemeKey _cacheTextBoxValidOnFocusStyle;
            private static SystemThemeKey _cacheToolBarMenuFileStyle;
            private static SystemThemeKey _cacheToolBarMenuTestStyle;
            private static SystemThemeKey _cacheToolBarMenuOptionsStyle;
            private static SystemThemeKey _cacheToolBarMenuHelpStyle;
            private static SystemThemeKey _cacheToolBarMenuToolsStyle;
            internal static ResourceKey ControlMouseOnFocusStyleKey
            {
                get
                {
                    // Returns a SystemThemeKey, not a SystemResourceKey, so the resource is looked
                    // up in the framework assembly's theme dictionaries.
                    if (_cacheControlMouseOnFocusStyle == null)
                        _cacheControlMouseOnFocusStyle = new SystemThemeKey(SystemResourceKeyID.ControlMouseOnFocusStyle);
                    return _cacheControlMouseOnFocusStyle;
                }
            }
            /// <summary>
            /// Same lazy pattern: built once on first read, then the same instance is returned.
            /// </summary>
            internal static ResourceKey TextBoxValidOnFocusStyleKey
            {
                get
                {
                    if (_cacheTextBoxValidOnFocusStyle == null)
                        _cacheTextBoxValidOnFocusStyle = new SystemThemeKey(SystemResourceKeyID.TextBoxValidOnFocusStyle);
                    return _cacheTextBoxValidOnFocusStyle;
                }
            }
            /// <summary>
            /// Same lazy pattern, keyed by ToolBarMenuFileStyle.
            /// </summary>
            internal static ResourceKey ToolBarMenuFileStyleKey
            {
                get
                {
                    if (_cacheToolBarMenuFileStyle == null)
                        _cacheToolBarMenuFileStyle = new SystemThemeKey(SystemResourceKeyID.ToolBarMenuFileStyle);
                    return _cacheToolBarMenuFileStyle;
                }
            }
            /// <summary>
            /// Same lazy pattern, keyed by ToolBarMenuTestStyle.
            /// </summary>
            internal static ResourceKey ToolBarMenuTestStyleKey
            {
                get
                {
                    if (_cacheToolBarMenuTestStyle == null)
                        _cacheToolBarMenuTestStyle = new SystemThemeKey(SystemResourceKeyID.ToolBarMenuTestStyle);
                    return _cacheToolBarMenuTestStyle;
                }
            }
            /// <summary>
            /// Same lazy pattern, keyed by ToolBarMenuOptionsStyle.
            /// </summary>
            internal static ResourceKey ToolBarMenuOptionsStyleKey
            {
                get
                {
                    if (_cacheToolBarMenuOptionsStyle == null)
                        _cacheToolBarMenuOptionsStyle = new SystemThemeKey(SystemResourceKeyID.ToolBarMenuOptionsStyle);
                    return _cacheToolBarMenuOptionsStyle;
                }
            }
            /// <summary>
            /// Same lazy pattern, keyed by ToolBarMenuHelpStyle.
            /// </summary>
            internal static ResourceKey ToolBarMenuHelpStyleKey
            {
                get
                {
                    if (_cacheToolBarMenuHelpStyle == null)
                        _cacheToolBarMenuHelpStyle = new SystemThemeKey(SystemResourceKeyID.ToolBarMenuHelpStyle);
                    return _cacheToolBarMenuHelpStyle;
                }
            }
            /// <summary>
            /// Same lazy pattern, keyed by ToolBarMenuToolsStyle.
            /// </summary>
            internal static ResourceKey ToolBarMenuToolsStyleKey
            {
                get
                {
                    if (_cacheToolBarMenuToolsStyle == null)
                        _cacheToolBarMenuToolsStyle = new SystemThemeKey(SystemResourceKeyID.ToolBarMenuToolsStyle);
                    return _cacheToolBarMenuToolsStyle;
                }
            }
        }
    

    internal class SystemThemeKey : ResourceKey
    {
        private SystemResourceKeyID _id;

        /// <summary>
        /// Static, so the assembly is resolved once and shared by all theme keys.
        /// </summary>
        private static Assembly _presentationFrameworkAssembly;

        internal SystemThemeKey(SystemResourceKeyID id)
        {
            _id = id;
        }

        public override Assembly Assembly
        {
            get
            {
                if (_presentationFrameworkAssembly == null)
                {
                    // FrameworkElement lives in the WPF framework assembly, so this points lookups
                    // at the built-in theme dictionaries.
                    _presentationFrameworkAssembly = typeof(FrameworkElement).Assembly;
                }
                return _presentationFrameworkAssembly;
            }
        }

        public override bool Equals(object o)
        {
            SystemThemeKey that = o as SystemThemeKey;
            // Equality depends only on the id, so two separately created keys with the same id
            // find the same resource.
            return ((that != null) && (that._id == _id));
        }
        public override int GetHashCode()
        {
            return (int)_id;
        }
        public override string ToString()
        {
            return _id.ToString();
        }
        /// <summary>
        /// Exposes the id to internal code without making it settable.
        /// </summary>
        internal SystemResourceKeyID InternalKey
        {
            get { return _id; }
        }
    }
}

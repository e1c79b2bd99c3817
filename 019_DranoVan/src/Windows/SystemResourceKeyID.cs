/*
 * Keys for internal system resources, grouped into colors, fonts, parameters and theme styles by
 * Start and End markers.
 */
namespace DranoVan.Windows
{
    /// <summary>
    /// Unique identifiers (keys) for all of the SystemResources.
    /// </summary>
    internal enum SystemResourceKeyID
    {
        /// <summary>
        /// The color and font ranges have no keys between their markers.
        /// </summary>
        InternalSystemColorsStart,
        InternalSystemColorsEnd,
        InternalSystemFontsStart,
        InternalSystemFontsEnd,
        InternalSystemParametersStart,
        /// <summary>
        /// Style keys sit between this marker and InternalSystemThemeStylesEnd, so a key is a theme
        /// style when it lies strictly between the two.
        /// </summary>
        InternalSystemThemeStylesStart,
        ControlMouseOnFocusStyle,
        TextBoxValidOnFocusStyle,
        ToolBarMenuFileStyle,
        ToolBarMenuTestStyle,
        ToolBarMenuOptionsStyle,
        ToolBarMenuHelpStyle,
        ToolBarMenuToolsStyle,
        InternalSystemThemeStylesEnd
    }
}

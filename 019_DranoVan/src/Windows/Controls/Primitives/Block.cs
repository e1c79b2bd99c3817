/*
 * A control with no behavior of its own; all its look comes from the theme style keyed by its
 * type.
 */
using System.Windows;
using System.Windows.Controls;

namespace DranoVan.Windows.Controls.Primitives
{
    /// <summary>
    /// One square of the LoadingAnimation.
    /// </summary>
    public class Block : Control
    {
        static Block()
        {
            // Makes WPF take the Block style from this assembly's Themes/Generic.xaml rather than
            // the plain Control style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Block), new FrameworkPropertyMetadata(typeof(Block)));
        }
    }
}

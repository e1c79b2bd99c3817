/*
 * Lets callers reach a main window's assembly without knowing its concrete type.
 */
using System.Reflection;
using System.Windows;

namespace DranoVan.Windows
{
    public interface IMainWindow
    {
        Assembly Assembly { get; }
    }
}

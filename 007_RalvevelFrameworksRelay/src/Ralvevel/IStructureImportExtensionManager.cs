/*
 * A contract for an import extension that exposes its import as a command.
 */
using System.Windows.Input;

namespace Ralvevel
{
    public interface IStructureImportExtensionManager
    {
        ICommand ImportCommand { get; }
    }
}

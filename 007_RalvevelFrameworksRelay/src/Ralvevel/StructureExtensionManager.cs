/*
 * Exports, as a MEF part, an IStructureExtensionManager whose only method shows a message box with
 * fixed text.
 */
using System.ComponentModel.Composition;
using System.Windows;

namespace Ralvevel
{
    [Export(typeof(IStructureExtensionManager))]
    public class StructureExtensionManager : IStructureExtensionManager
    {
        public void SomeMethod()
        {
            MessageBox.Show("ABC");
        }
    }
}

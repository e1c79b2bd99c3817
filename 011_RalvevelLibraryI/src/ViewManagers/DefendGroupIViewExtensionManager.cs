/*
 * MEF exports an empty view extension manager as IViewExtensionManager, and it inherits all its
 * behavior from ViewExtensionManager.
 */
using System.ComponentModel.Composition;


namespace Ralvevel.Library.I.ViewManagers
{
    [Export(typeof(IViewExtensionManager))]
    public class DefendGroupIViewExtensionManager : ViewExtensionManager
    {
        public DefendGroupIViewExtensionManager()
        {
        }
    }
}

using Xceed.Wpf.Toolkit;

namespace DranoVan.RetomConfig.View.RetomListDialogs
{
    /// <summary>
    /// Moves a Wizard to one of its pages.
    /// </summary>
    public static class WizardPageEx
    {
        public static void GoPage(Wizard wizard, WizardPage page)
        {
            if (wizard != null && page != null && wizard.Items.Contains(page))
                wizard.CurrentPage = page;
        }
    }
}

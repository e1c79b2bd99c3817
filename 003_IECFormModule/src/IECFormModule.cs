/*
 * Exported through MEF as IIECFormModule, it opens IECForm's main window, passing the caller's
 * string to its constructor.
 */
namespace IECFormModule
{
    using RetBase.Tools;
    using System.ComponentModel.Composition;

    [Export(typeof(IIECFormModule))]
    public class IECFormModule : IIECFormModule
    {
        public void ShowDialog(string param)
        {
            IECForm.MainForm form = new IECForm.MainForm(param);
            // Show returns without waiting for the window to close; Activate then brings it to the
            // front.
            form.Show();
            form.Activate();
        }
    }
}

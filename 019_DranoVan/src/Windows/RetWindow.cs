using System;
using System.Windows;
using DranoVan.Tools;

namespace DranoVan.Windows
{
    /// <summary>
    /// Base dialog window: loads the language and style dictionaries merged into its resources
    /// and disposes itself when closed.
    /// </summary>
    public class RetWindow : Window, IDisposable
    {
        protected LocalizationClass RetLocalization;
        protected StyleClass RetStyle;

        protected override void OnInitialized(EventArgs e)
        {
            RetLocalization = new LocalizationClass(this.Resources);
            RetStyle = new StyleClass(this.Resources);
            RetLocalization.LoadLanguage();

            base.OnInitialized(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            Dispose();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}

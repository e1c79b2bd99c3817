/*
 * A Menu that localizes its XAML resources during initialization. It builds a resource folder path
 * from the runtime type's namespace, points a LocalizationClass over its resources at that folder,
 * wraps the same resources in a StyleClass, and loads the language before base initialization
 * runs.
 */
namespace DranoVan.ToolBar
{
    using DranoVan.Tools;
    using System;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for RetMenu.xaml
    /// </summary>
    public partial class RetMenu : Menu
    {
        #region Localization

        protected LocalizationClass RetLocalization;
        protected StyleClass RetStyle;

        public RetMenu()
        {
            InitializeComponent();
        }


        protected override void OnInitialized(EventArgs e)
        {
            #region Localization

            // GetType returns the runtime type, so a subclass in another namespace gets a folder
            // built from its own namespace.
            Type type = this.GetType();
            // For DranoVan.ToolBar.RetMenu this gives
            // "/DranoVan;component/ToolBar/Resources". The namespace needs at least two
            // segments.
            string folder = "/" + type.Namespace.Split('.')[0] + ";component/" + type.Namespace.Split('.')[1] + "/Resources";

            RetLocalization = new LocalizationClass(this.Resources);
            RetLocalization.SetBaseResourcesDirectory(folder);
            RetStyle = new StyleClass(this.Resources);

            RetLocalization.LoadLanguage();

            #endregion

            // Called last, so Initialized handlers run after the language has been loaded into the
            // resources.
            base.OnInitialized(e);
        }

        
        #endregion
    }
}

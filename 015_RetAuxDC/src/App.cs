using System;
using System.Windows;

namespace RetAuxDC
{
    public class App : DranoVan.Windows.SplashApplication
    {
        public void InitializeComponent() {
            this.StartupUri = new System.Uri("View/MainWindow.xaml", System.UriKind.Relative);
        }

        [System.STAThreadAttribute()]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public static void Main() {
            RetAuxDC.App app = new RetAuxDC.App();
            app.InitializeComponent();
            app.Run();
        }
    }
}

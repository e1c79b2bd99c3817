using System;
using System.Windows;

namespace Sequencer
{
    public class App : DranoVan.Windows.SplashApplication
    {
        public void InitializeComponent() {
            this.StartupUri = new System.Uri("View/SeqWnd.xaml", System.UriKind.Relative);
        }

        [System.STAThreadAttribute()]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public static void Main() {
            Sequencer.App app = new Sequencer.App();
            app.InitializeComponent();
            app.Run();
        }
    }
}

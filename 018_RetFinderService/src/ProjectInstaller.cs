using System.ComponentModel;
using System.Configuration.Install;

namespace RetFinderService
{
    /// <summary>
    /// Установщик службы RetomFinder; его вызывает InstallUtil (параметры --install и --uninstall)
    /// </summary>
    [RunInstaller(true)]
    public partial class ProjectInstaller : Installer
    {
        public ProjectInstaller()
        {
            InitializeComponent();
        }
    }
}

using System.ComponentModel.Composition;
using RetBase.Programms;
namespace NorteFen
{
    /// <summary>
    /// плагин к shell
    /// </summary>
    [Export(typeof(IApplicationPlugin))]
    [ExportMetadata("ProgrammType", ApplicationPluginConstants.ProgrammType.CheckWorkplace)]
    [ExportMetadata("ProgrammWeight", 99)]
    [ExportMetadata("ProgrammUID", -1)]
    [ExportMetadata("PluginVersion", "0.4.0")]
    public class Plugin : ShellDriverPlugin
    {
    }
}

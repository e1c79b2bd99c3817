/*
 * Exports this shell plugin to MEF as an IApplicationPlugin, with metadata giving its program id,
 * version, type and weight; its behaviour comes entirely from ShellPlugin.
 */
using System.ComponentModel.Composition;
using RetBase.Programms;
using DranoVan;
using DranoVan.Windows;

namespace RetOscilloscope
{
    [ExportMetadata("ProgrammUID", 1000001)]
    [ExportMetadata("PluginVersion", "0.4.0")]
    [ExportMetadata("ProgrammType", ApplicationPluginConstants.ProgrammType.Oscilloscope)]

    [ExportMetadata("ProgrammWeight", 22)] 
    [Export(typeof(IApplicationPlugin))]
    public class Plugin : DranoVan.Windows.ShellPlugin
    {
 
    }
}

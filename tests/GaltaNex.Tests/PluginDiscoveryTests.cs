using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Reflection;
using RetBase.Programms;
using Xunit;

namespace GaltaNex.Tests
{
    /// <summary>
    /// The shell composes the programs of its folder (*.exe) and keeps the IApplicationPlugin exports
    /// whose PluginVersion is "0.4.0", wrapped as ProgrammItem with their type and weight.
    /// </summary>
    public class PluginDiscoveryTests
    {
        /// <summary>
        /// The folder's exes as DirectoryCatalog(folder, "*.exe") reads them; under Mono the WPF
        /// types of a program do not load, so only its loadable exported classes enter the catalog.
        /// </summary>
        private static AggregateCatalog FolderCatalog(string folder)
        {
            var catalog = new AggregateCatalog();
            foreach (string file in Directory.GetFiles(folder, "*.exe"))
            {
                Type[] types;
                try { types = Assembly.LoadFrom(file).GetTypes(); }
                catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray(); }
                catalog.Catalogs.Add(new TypeCatalog(types.Where(t =>
                {
                    try { return t.IsDefined(typeof(ExportAttribute), false); }
                    catch (Exception) { return false; }
                })));
            }
            return catalog;
        }

        [Fact]
        public void ShellFindsTheProgramsOfItsFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "GaltaNexTest_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                foreach (var t in new[] { typeof(RetAuxDC.View.Plugin), typeof(RetOscilloscope.Plugin), typeof(NorteFen.Plugin), typeof(ProgrammItem) })
                    File.Copy(t.Assembly.Location, Path.Combine(folder, Path.GetFileName(t.Assembly.Location)));
                var container = new CompositionContainer(FolderCatalog(folder));

                var items = container.GetExports<IApplicationPlugin, IApplicationData>()
                    .Where(p => p.Metadata.PluginVersion.Equals("0.4.0"))
                    .Select(p => new ProgrammItem(p.Value) { ProgrammType = p.Metadata.ProgrammType, ProgrammWeight = p.Metadata.ProgrammWeight })
                    .ToList();

                Assert.Equal(new[] { "NorteFen", "RetAuxDC", "RetOscilloscope" }, items.Select(i => i.ApplicationAssembly.GetName().Name).OrderBy(n => n));
                Assert.Equal(ApplicationPluginConstants.ProgrammType.TESTAPP, items.Single(i => i.ApplicationAssembly.GetName().Name == "RetAuxDC").ProgrammType);
                Assert.Equal(22, items.Single(i => i.ProgrammType == ApplicationPluginConstants.ProgrammType.Oscilloscope).ProgrammWeight);
                // Only the driver check reports a driver status to its tile.
                Assert.Equal(new[] { "NorteFen" }, items.Where(i => i.Status != null).Select(i => i.ApplicationAssembly.GetName().Name));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}

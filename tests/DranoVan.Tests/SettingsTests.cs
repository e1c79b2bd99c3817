/*
 * Round-trips one DockingControlSettings node through a local settings.xml kept in a unique temp
 * folder. One Settings object registers the node and saves. A second object then loads the same
 * folder and program name. It must hand the node back once with its Width and Type intact, and
 * after that it has none left to give.
 */
using System;
using System.IO;
using DranoVan.DockingControl;
using DranoVan.Tools;
using Xunit;

namespace DranoVan.Tests
{
    /// <summary>
    /// Settings XML: global settings.xml and the program's local settings.xml, with the nodes
    /// that widgets keep in them.
    /// </summary>
    public class SettingsTests
    {
        [Fact]
        public void SavedNodeIsLoadedBackFromLocalFile()
        {
            string folder = Path.Combine(Path.GetTempPath(), "DranoVanTest_" + Guid.NewGuid().ToString("N"));
            try
            {
                var settings = new Settings("Test");
                settings.LoadXMLSettings(folder, "Prog");
                // The node with Width 120 and Type Uri is registered before SaveXMLSettings so
                // that it goes into the file, and these two values are what the reloaded node is
                // checked against.
                settings.GetSettingsNode(new DockingControlSettings { Width = 120, Type = typeof(Uri) });
                settings.SaveXMLSettings();
                Assert.True(File.Exists(Path.Combine(folder, "Prog", "settings.xml")));

                var loaded = new Settings("Test");
                loaded.LoadXMLSettings(folder, "Prog");
                Assert.Equal(1, loaded.XmlChildCount("DockingControlSettings", SettingsTypeEnum.Local));
                var node = loaded.GetNotLoaded<DockingControlSettings>();

                Assert.NotNull(node);
                Assert.Equal(120, node.Width);
                Assert.Equal(typeof(Uri), node.Type);
                // Every saved node has been taken.
                Assert.Null(loaded.GetNotLoaded<DockingControlSettings>());
            }
            finally
            {
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
        }
    }
}

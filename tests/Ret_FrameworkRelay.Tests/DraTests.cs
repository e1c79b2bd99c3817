/*
 * Round-trips containers through a .dra file in both User and System modes. RoundTrip packs a node
 * with PackStream (isLazy), copies the stream into a temp file and unpacks it with UnpackStream.
 * ContainerSurvivesExportAndImport checks the type, the description and the child Ids in order.
 * SettingValueSurvivesExportAndImport checks that an edited Foperate value of a DefendF comes back
 * in both Data and ValueOut.
 */
using System.IO;
using System.Linq;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using Ralvevel.Frameworks.Relay.Xml;
using Ralvevel.Library.F.Containers;
using Xunit;

namespace Ret_FrameworkRelay.Tests
{
    public class DraTests
    {
        // UnitableContainerManager exports and imports a .dra file as NodeHelper.PackStream and
        // UnpackStream of its container (the manager itself also builds a terminal, whose WPF
        // collections Mono cannot load, so the stream is tested on a common container).
        [Fact]
        public void ContainerSurvivesExportAndImport()
        {
            // FormulaTests.UseTestFunctions runs before any container is generated, as in the
            // other container tests.
            FormulaTests.UseTestFunctions();
            foreach (var mode in new[] { XSerializableMode.User, XSerializableMode.System })
                ExportAndImport(mode);
        }

        [Fact]
        public void SettingValueSurvivesExportAndImport()
        {
            FormulaTests.UseTestFunctions();
            foreach (var mode in new[] { XSerializableMode.User, XSerializableMode.System })
            {
                var defend = new DefendF();
                defend.GenerateDefault();
                // The manager keeps its container in constructor mode for System files only.
                defend.Mode.IsConstructor = mode == XSerializableMode.System;
                ((NumericUnit)defend.Settings["Foperate"]).Data = 49.0;

                // The cast to DefendF also asserts that the import rebuilds the same node type.
                var foperate = (NumericUnit)((DefendF)RoundTrip(defend, mode)).Settings["Foperate"];
                Assert.Equal(49.0, foperate.Data);
                // ValueOut is checked as well as Data, so the loaded value must reach the unit's
                // output too.
                Assert.Equal(49.0, foperate.ValueOut.Data);
            }
        }

        static void ExportAndImport(XSerializableMode mode)
        {
            var group = new CommonContainer();
            group.GenerateDefault();
            group.Description = "Group A";

            var imported = RoundTrip(group, mode);

            Assert.IsType<CommonContainer>(imported);
            Assert.Equal("Group A", imported.Description);
            Assert.Equal(group.EnumerateChildNodes().Select(x => x.Id), imported.EnumerateChildNodes().Select(x => x.Id));
        }

        static Node RoundTrip(Node node, XSerializableMode mode)
        {
            var file = Path.Combine(Path.GetTempPath(), "ret007_" + mode + ".dra");
            using (var data = node.PackStream(mode, isLazy: true))
            using (var stream = File.Create(file))
            {
                // CopyTo starts at the stream's current position, so the packed stream is rewound
                // first or the file could come out empty.
                data.Position = 0;
                data.CopyTo(stream);
            }

            Node imported;
            using (var stream = File.OpenRead(file))
                imported = stream.UnpackStream(mode, true, false);
            // The file is deleted only after the read stream's using block has closed it.
            File.Delete(file);
            return imported;
        }
    }
}

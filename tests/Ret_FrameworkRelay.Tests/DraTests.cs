using System.IO;
using System.Linq;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic;
using Ralvevel.Frameworks.Relay.Xml;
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
            FormulaTests.UseTestFunctions();
            foreach (var mode in new[] { XSerializableMode.User, XSerializableMode.System })
                ExportAndImport(mode);
        }

        static void ExportAndImport(XSerializableMode mode)
        {
            var group = new CommonContainer();
            group.GenerateDefault();
            group.Description = "Group A";

            var file = Path.Combine(Path.GetTempPath(), "ret007_" + mode + ".dra");
            using (var data = group.PackStream(mode, isLazy: true))
            using (var stream = File.Create(file))
            {
                data.Position = 0;
                data.CopyTo(stream);
            }

            Node imported;
            using (var stream = File.OpenRead(file))
                imported = stream.UnpackStream(mode, true, false);
            File.Delete(file);

            Assert.IsType<CommonContainer>(imported);
            Assert.Equal("Group A", imported.Description);
            Assert.Equal(group.EnumerateChildNodes().Select(x => x.Id), imported.EnumerateChildNodes().Select(x => x.Id));
        }
    }
}

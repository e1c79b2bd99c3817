/*
 * A user-written RTF header set on a CommonContainer's markup template survives saving with GetXml
 * and loading with NodeFactory.CreateInstanceFromXml in User mode. The Body block, left untouched,
 * must load without the user flag, so the flag is saved per block.
 */
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Markup;
using Ralvevel.Frameworks.Relay.Text;
using Ralvevel.Frameworks.Relay.Xml;
using Xunit;

namespace Ret_FrameworkRelay.Tests
{
    public class ProtocolMarkupTests
    {
        [Fact]
        public void UserProtocolTextIsSavedWithTheTestObject()
        {
            FormulaTests.UseTestFunctions();
            var container = new CommonContainer();
            container.GenerateDefault();
            var header = container.MarkupTemplateManager.Template.Block[UnitableMarkupEnum.Header];
            header.UserContent = new RichFormatedText(@"{\rtf1 Header}");
            // Both UserContent and IsUser are set; the loaded header is checked for both.
            header.IsUser = true;

            var loaded = (CommonContainer)NodeFactory.CreateInstanceFromXml(container.GetXml(XSerializableMode.User), XSerializableMode.User);

            var loadedHeader = loaded.MarkupTemplateManager.Template.Block[UnitableMarkupEnum.Header];
            Assert.True(loadedHeader.IsUser);
            Assert.Equal(@"{\rtf1 Header}", loadedHeader.UserContent.Data);
            Assert.False(loaded.MarkupTemplateManager.Template.Block[UnitableMarkupEnum.Body].IsUser);
        }
    }
}

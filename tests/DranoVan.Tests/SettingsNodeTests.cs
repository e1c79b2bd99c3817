/*
 * Checks that GetNotLoaded hands out each matching child once, per type, when elements of two
 * types share a parent, and that SetNodeValue writes into an existing empty element so
 * GetNodeValue reads it back.
 */
using System.Xml.Linq;
using DranoVan.Tools;
using Xunit;

namespace DranoVan.Tests
{
    /// <summary>
    /// Settings nodes of two types under one parent, and a value saved into an empty element.
    /// </summary>
    public class SettingsNodeTests
    {
        public class NodeA : SettingsNode { }
        public class NodeB : SettingsNode { }

        [Fact]
        public void GetNotLoadedTakesEachTypeWhenTypesMix()
        {
            var root = new SettingsNode(SettingsTypeEnum.Local);
            root.LoadLocalFromString("<Root><NodeA /><NodeB /></Root>");

            Assert.NotNull(root.GetNotLoaded<NodeA>());
            Assert.NotNull(root.GetNotLoaded<NodeB>());
            // Only one NodeB element exists, so the second request for that type finds none.
            Assert.Null(root.GetNotLoaded<NodeB>());
        }

        [Fact]
        public void SetNodeValueFillsAnEmptyElement()
        {
            var parent = XElement.Parse("<Node><Width /></Node>");

            parent.SetNodeValue("Width", 120.0);

            double width;
            Assert.True(parent.GetNodeValue("Width", out width, -1.0));
            Assert.Equal(120.0, width);
        }
    }
}

/*
 * OutContactUnit treats MaxNumber as an inclusive limit: contact 8 stays valid at a maximum of 8,
 * and 9 makes ValueOut invalid. XMLFile.Save on a file holding malformed XML must leave that
 * file's text unchanged.
 */
using System;
using System.IO;
using Ralvevel.Frameworks.Relay.Models.Contacts;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using Ralvevel.Frameworks.Relay.Xml;
using Xunit;

namespace Ret_FrameworkRelay.Tests
{
    public class OutContactAndXmlFileTests
    {
        [Fact]
        public void OutContactAtTheMaximumIsKept()
        {
            var unit = new OutContactUnit("OutContact") { MaxNumber = 8 };
            unit.Data = new OutContact(8, true);
            Assert.True(unit.ValueOut.IsValid);
            Assert.Equal(8, unit.ValueOut.Data.Number);
            unit.Data = new OutContact(9, true);
            Assert.False(unit.ValueOut.IsValid);
        }

        [Fact]
        public void AFileThatCannotBeReadIsNotOverwritten()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            File.WriteAllText(path, "<root><item>");
            try
            {
                // Any XmlException from the constructor or Save is swallowed, so the test rests
                // only on the file text afterwards.
                try { new XMLFile(path).Save(); } catch (System.Xml.XmlException) { }
                Assert.Equal("<root><item>", File.ReadAllText(path));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}

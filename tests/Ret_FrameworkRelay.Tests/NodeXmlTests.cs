/*
 * Checks the framework's node units. A formula unit follows its source and keeps its formula
 * through XML. Closing a Value leaves its base's formula working. A repeated NodeFactory.Init is
 * checked in a separate application domain. The last tests cover ValueManager's formula editor
 * flags. Tests that evaluate formulas first install the test function factory as the default.
 */
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using Ralvevel.Frameworks.Relay.Xml;
using Xunit;

namespace Ret_FrameworkRelay.Tests
{
    public class NodeXmlTests
    {
        [Fact]
        public void FormulaFollowsItsSourceAndSurvivesXml()
        {
            // Installs the test functions as the default, so node formulas evaluate without
            // NodeFactory.Init.
            FormulaTests.UseTestFunctions();
            var parameters = new ParametersContainer("Parameters");
            var a = new NumericUnit("A");
            var b = new NumericUnit("B");
            parameters.Add(a);
            parameters.Add(b);

            a.Data = 2;
            // B's formula is *3 applied to A: A = 2 gives 6, and changing only A to 5 gives 15.
            b.SetFormula(a, "*3");
            Assert.Equal(6.0, b.ValueOut.Data);
            a.Data = 5;
            Assert.Equal(15.0, b.ValueOut.Data);

            // Loading the System-mode XML rebuilds the container. B keeps Formula as its source,
            // its value 15 and its tie to the loaded A, so A = 1 then gives 3.
            var xml = parameters.GetXml(XSerializableMode.System);
            var loaded = (ParametersContainer)NodeFactory.CreateInstanceFromXml(xml, XSerializableMode.System);
            var loadedA = (NumericUnit)loaded["A"];
            var loadedB = (NumericUnit)loaded["B"];
            Assert.Equal(SourceEnum.Formula, loadedB.Source);
            Assert.Equal(15.0, loadedB.ValueOut.Data);
            loadedA.Data = 1;
            Assert.Equal(3.0, loadedB.ValueOut.Data);
        }

        [Fact]
        public void ClosingAValueKeepsTheFormulaItSharesWithItsBase()
        {
            FormulaTests.UseTestFunctions();
            var baseValue = new Value<double>((Node)null);
            // value takes baseValue as its base; the first constructor call passes a null Node.
            var value = new Value<double>(baseValue);
            // The same text is copied to the value, which then uses the base's evaluator.
            baseValue.Formula = "1+2";

            // Closing the derived value must leave the base's formula still evaluating 1+2 to 3.
            value.Close();
            Assert.Equal(3.0, baseValue.GetFormulaValue().Data);
        }

        [Fact]
        public void ARepeatedInitServesTheNodesOfItsOwnCatalog()
        {
            // Init scans the framework's folder, which the runner's shadow copy leaves without the
            // libraries: it runs in a domain over the build folder, which also keeps its state there.
            var folder = System.IO.Path.GetDirectoryName(new System.Uri(typeof(NodeXmlTests).Assembly.CodeBase).LocalPath);
            // The domain's application base is the build folder; unloading it drops NodeFactory's
            // static state set inside it.
            var domain = System.AppDomain.CreateDomain("NodeFactory", null, new System.AppDomainSetup { ApplicationBase = folder });
            try
            {
                // The callback runs inside the new domain and returns its counts through SetData
                // and GetData, because this test's statics belong to the default domain.
                domain.DoCallBack(InitWithoutAndThenWithTheLibrary);
                // No DefendF instance after the first Init, one after the second.
                Assert.Equal(new[] { 0, 1 }, (int[])domain.GetData("Counts"));
            }
            finally
            {
                System.AppDomain.Unload(domain);
            }
        }

        static void InitWithoutAndThenWithTheLibrary()
        {
            var types = new[] { typeof(Ralvevel.Library.F.Containers.DefendF) };
            // The first Init is given only Ret_NoLibrary and the second Ret_LibraryF; the DefendF
            // count is taken after each.
            NodeFactory.Init(new[] { "Ret_NoLibrary" }, new string[0]);
            var before = NodeFactory.GetInstancesByTypes(types).Length;
            NodeFactory.Init(new[] { "Ret_LibraryF" }, new string[0]);
            System.AppDomain.CurrentDomain.SetData("Counts", new[] { before, NodeFactory.GetInstancesByTypes(types).Length });
        }

        [Fact]
        public void ForcedFormulaEditorKeepsFormulaSourceWhileOpen()
        {
            var value = new Value<double>((Node)null);
            value.Source = SourceEnum.Formula;

            // While the editor is forced open, Source stays Formula; clearing the flag sets it
            // back to Data.
            value.ValueManager.IsFormulaEditorForcedOpen = true;
            Assert.Equal(SourceEnum.Formula, value.Source);
            value.ValueManager.IsFormulaEditorForcedOpen = false;
            Assert.Equal(SourceEnum.Data, value.Source);
        }

        [Fact]
        public void AClosedValuesEditorFlagsNoLongerReachTheValue()
        {
            var value = new Value<double>((Node)null);
            var manager = value.ValueManager;
            manager.IsFormulaEditorForcedOpen = true;

            value.Close();
            // After Close the manager reports Closed; the flag changes below must complete without
            // an exception.
            Assert.True(manager.Closed);
            // The view closing its editor after the value is gone.
            manager.IsFormulaEditorForcedOpen = false;
            manager.IsFormulaEditorOpen = true;
            manager.IsFormulaEditorOpen = false;
        }
    }
}

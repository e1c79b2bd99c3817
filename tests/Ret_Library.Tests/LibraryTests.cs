using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using QuaneDor.Driver;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using Ralvevel.Frameworks.Relay;
using Ralvevel.Frameworks.Relay.Formula;
using Ralvevel.Frameworks.Relay.Formula.Functions;
using Ralvevel.Frameworks.Relay.Formula.Functions.Math;
using Ralvevel.Frameworks.Relay.Models.Characteristics;
using Ralvevel.Frameworks.Relay.Models.Measures;
using Ralvevel.Frameworks.Relay.Models.Results;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Abstract;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Results;
using Ralvevel.Library.F.Containers;
using Ralvevel.Library.F.Tests;
using Ralvevel.Library.I;
using Ralvevel.Library.I.Functions;
using Ralvevel.Library.I.Tests;
using Ralvevel.Library.P.Containers;
using Ralvevel.Library.P.Functions;
using Ralvevel.Library.U;
using Ralvevel.Library.U.Functions;
using Xunit;

namespace Ret_Library.Tests
{
    public class LibraryTests
    {
        // The functions as the node factory collects them (MEF exports of Ret_*.dll), from a type
        // catalog: Mono cannot scan the WPF framework assembly. Node formulas use it as the default.
        static readonly FunctionFactory Functions = new FunctionFactory(new TypeCatalog(typeof(FunctionAbs), typeof(FunctionMax),
            typeof(FunctionIFaultConvert), typeof(FunctionPFaultConvert), typeof(FunctionUFaultConvert),
            typeof(FunctionUFaultEditableConvert), typeof(FunctionUFaultHiddenItemsConverter)));

        static LibraryTests()
        {
            // Runs once before the class is first used; writing the private _Default field by
            // reflection is a process-wide change.
            typeof(FunctionFactory).GetField("_Default", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, Functions);
        }

        static IOut Calc(string formula)
        {
            return FormulaEvaluator.Calculate(formula, null, Functions.Evaluate);
        }

        [Fact]
        public void FaultFunctionsMapTheAnalogType()
        {
            // Each function maps a name to the string or flag checked here; an unknown name such
            // as X gives an invalid result, not an exception.
            Assert.Equal("I216A", Calc("I.FaultConvert('Inphase')").Data);
            Assert.Equal("powerUabOutUcIc", Calc("P.FaultConvert('Phase')").Data);
            Assert.Equal("U0", Calc("U.FaultConvert('U0Sum')").Data);
            Assert.Equal(false, Calc("U.FaultEditableConvert('U2')").Data);
            Assert.Equal("!U2", Calc("U.FaultHiddenItemsConvert('U2')").Data);
            Assert.False(Calc("I.FaultConvert('X')").IsValid);
        }

        [Fact]
        public void OperateTestRampsAroundTheDefendSetting()
        {
            var defend = new DefendF();
            // GenerateDefault creates the Settings that Foperate is then looked up in.
            defend.GenerateDefault();
            ((NumericUnit)defend.Settings["Foperate"]).Data = 49.0;
            var test = new FoperateTest();
            // The test is added to the defend's Tests before DebugInfo is read, so its request is
            // built from these settings.
            defend.Tests.Add(test);

            var ramp = XElement.Parse(test.DebugInfo).Descendants("FreqOperate").Single();
            // Analog logic 'Min': from 0.5 above the setting to 0.5 below it in ten steps.
            Assert.Equal(49.5, double.Parse((string)ramp.Attribute("Init"), CultureInfo.InvariantCulture));
            Assert.Equal(48.5, double.Parse((string)ramp.Attribute("Finish"), CultureInfo.InvariantCulture));
            // Step is compared to six decimals, since (49.5 - 48.5) / 10 = 0.1 need not be exact
            // in binary.
            Assert.Equal(0.1, double.Parse((string)ramp.Attribute("Step"), CultureInfo.InvariantCulture), 6);
        }

        [Fact]
        public void OperateTestHoldsEachStepLongerThanTheOperateDelay()
        {
            var defend = new DefendF();
            defend.GenerateDefault();
            ((NumericUnit)defend.Settings["Toperate"]).Data = 1.0;
            ((NumericUnit)defend.Settings["Treset"]).Data = 0.1;
            var test = new FoperateTest();
            defend.Tests.Add(test);

            // With Toperate 1.0 the hold time is 1.2 * 1.0 + 0.1 = 1.3, compared to six decimals.
            var ramp = XElement.Parse(test.DebugInfo).Descendants("FreqOperate").Single();
            // 1.2 * Toperate + 0.1
            Assert.Equal(1.3, double.Parse((string)ramp.Attribute("TimeSC"), CultureInfo.InvariantCulture), 6);
        }

        [Fact]
        public void CurrentOperateTestInterpretsItsSettingAsACurrent()
        {
            var test = new IoperateTest();
            // Both the Setting parameter and the Result are typed as amperes.
            Assert.Equal(Measure.Amp, test.Parameters.GetChild<NumericUnit>("Setting").MeasureData.Type.ValueOut.Data);
            Assert.Equal(Measure.Amp, test.Results.GetChild<ResultMultiNumericUnit>("Result").MeasureData.Type.ValueOut.Data);
        }

        [Theory]
        [InlineData("49.005", true)]
        [InlineData("49.3", false)]
        public void OperateTestRunsOnTheDevice(string relayOperate, bool ok)
        {
            // The relay on the stand-in's inputs operates at relayOperate Hz; the tolerance is 0.01 Hz.
            System.Environment.SetEnvironmentVariable(ZRetEx.CZRetExDoc.RelayOperateSetting, relayOperate);
            var defend = new DefendF();
            defend.GenerateDefault();
            ((NumericUnit)defend.Settings["Foperate"]).Data = 49.0;
            var test = new FoperateTest();
            defend.Tests.Add(test);
            RunOnStandIn(test);

            // The ramp steps are 49.5, 49.4 and so on down to 48.5. The first at or below 49.005
            // is 49.0, which lies within 0.01 Hz of the setting, so OK. For 49.3 the first such
            // step is 49.3 itself, so NotOK.
            var result = test.Results.GetChild<ResultMultiNumericUnit>("Result").ValueOut.Data;
            Assert.Equal(ok ? ResultState.OK : ResultState.NotOK, result.ResultState);
            // the first step of the ramp 49.5 -> 48.5 at or past the relay's operate value
            Assert.Equal(ok ? 49.0 : 49.3, result.Items.Values.Single().Measurment, 6);
        }

        /// <summary>Runs the test on the ZRetEx stand-in and waits for the run to finish.</summary>
        static void RunOnStandIn(ITestContainer test)
        {
            // The driver is disposed when the using block ends; the Retom has only its type set.
            using (var driver = new RetomDriver(new Retom { Type = RetomTypeEnum.Retom62 }))
            {
                // The results of Connect and PowerOn are not checked; only the Finish wait below
                // decides whether the helper passes.
                driver.Connect(new RetomDriver.sRetomAddress { IPAddress = "127.0.0.1", TypeRetom = 62, TypeConnect = 2 });
                driver.PowerOn();
                var finished = new ManualResetEventSlim();
                var evaluator = new TestEvaluator(driver, new ITestContainer[] { test });
                // Finish is subscribed before Start, so an early finish is not missed; the wait
                // allows ten seconds.
                evaluator.Finish += (s, e) => finished.Set();
                evaluator.Start();
                Assert.True(finished.Wait(10000));
            }
        }

        class FailingOperateTest : FoperateTest
        {
            /// <summary>
            /// Throws on every call, so a run of this test checks that the evaluator still raises
            /// Finish.
            /// </summary>
            public override void Execute(IDriver driver, object data, System.Action<object> onDataReady)
            {
                throw new System.InvalidOperationException();
            }
        }

        [Fact]
        public void ARunWhoseTestStepThrowsStillFinishes()
        {
            var defend = new DefendF();
            defend.GenerateDefault();
            var test = new FailingOperateTest();
            defend.Tests.Add(test);
            // Passes only if Finish is raised despite the exception, within the helper's
            // ten-second wait.
            RunOnStandIn(test);
        }

        [Fact]
        public void EveryTestOfADefendBuildsItsRequest()
        {
            foreach (var defend in new DefendContainer[] { new DefendF(), new DefendP() })
            {
                defend.GenerateDefault();
                // Every concrete XMLBasedTest type in the defend's assembly, each created through
                // its parameterless constructor.
                var types = defend.GetType().Assembly.GetTypes().Where(x => typeof(XMLBasedTest).IsAssignableFrom(x) && !x.IsAbstract);
                foreach (var type in types)
                {
                    var test = (XMLBasedTest)System.Activator.CreateInstance(type);
                    defend.Tests.Add(test);
                    // Each built request must have at least one element under Parameters.
                    Assert.NotEmpty(XElement.Parse(test.DebugInfo).Descendants("Parameters").Elements());
                }
            }
        }

        [Fact]
        public void CharacteristicsGiveTheTripTime()
        {
            // At ten times the operate current the IEC curves give the time setting T.
            Assert.Equal(1.0, TripTime(LibraryICharacteristic.Items, "IECRI", "I", 2, 20), 3);
            Assert.Equal(1.0, TripTime(LibraryICharacteristic.Items, "IECStandartInverse", "I", 2, 20), 2);
            // Extra inverse 80/(M^2-1)·T: at twice the operate current 80/3 s.
            Assert.Equal(80.0 / 3, TripTime(LibraryICharacteristic.Items, "ExtraInverse", "I", 2, 4), 6);
            // Voltage curves with setting 100: ANSI_27 at 50 gives 2 s, ANSI_59N at 200 gives 1 s.
            Assert.Equal(2.0, TripTime(LibraryUCharacteristic.Items, "ANSI_27", "U", 100, 50), 6);
            Assert.Equal(1.0, TripTime(LibraryUCharacteristic.Items, "ANSI_59N", "U", 100, 200), 6);
        }

        // As CharacteristicUnit reduces a curve: its constants take the operate value and T = 1.
        static double TripTime(CharacteristicItem[] items, string id, string constant, double setting, double x)
        {
            // The curve with this Id is reduced with the setting, its named constant set to the
            // setting and T = 1. GetY then reads the time at x; the piece that x falls in is
            // discarded.
            var curve = CharacteristicHelper.Reduce(items.Single(i => i.Id == id).Items, setting,
                new Dictionary<string, object> { { constant, setting }, { "T", 1.0 } });
            CharacteristicItemData piece;
            return CharacteristicHelper.GetY(curve, x, out piece);
        }
    }
}

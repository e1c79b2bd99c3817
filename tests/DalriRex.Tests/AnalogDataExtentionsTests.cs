/*
 * Tests AnalogDataExtentions.ToImpedance, which the tests reach by reflection because the class is
 * looked up by name. Each test builds Chanel instances, derives the impedance list, and then edits
 * a source channel. The test then checks that the derived channel follows the edit, or that the
 * edit throws nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalriRex.AnalogOutput.Base;
using QuaneDor.Info.Base;
using Xunit;

namespace DalriRex.Tests
{
    /// <summary>
    /// Сопротивление, которое редактор аналоговых выходов строит по парам напряжение-ток
    /// </summary>
    public class AnalogDataExtentionsTests
    {
        private static IList<IVirtualAnalogChanel> ToImpedance(params IVirtualAnalogChanel[] parent)
        {
            // The static method is invoked with the params array wrapped in an object array, so
            // that the whole array arrives as its single argument.
            return (IList<IVirtualAnalogChanel>)typeof(IVirtualAnalogChanel).Assembly.GetType("DalriRex.AnalogOutput.ViewModel.AnalogDataExtentions")
                .GetMethod("ToImpedance").Invoke(null, new object[] { parent });
        }

        [Fact]
        public void CurrentChangeRecalculatesImpedance()
        {
            var voltage = new Chanel(SourceTypeEnum.Voltage) { Amp = 100 };
            var current = new Chanel(SourceTypeEnum.Current) { Amp = 2 };
            var impedance = ToImpedance(voltage, current).Single();
            // Impedance is voltage amplitude over current amplitude: 100 / 2 = 50.
            Assert.Equal(50, impedance.Amp, 6);

            // No second ToImpedance call is made, so the derived channel must pick up the change
            // itself: 100 / 4 = 25.
            current.Amp = 4;

            Assert.Equal(25, impedance.Amp, 6);
        }

        [Fact]
        public void FrequencyChangeOfVoltageWithoutCurrentIsTaken()
        {
            var voltage = new Chanel(SourceTypeEnum.Voltage) { Amp = 100 };
            ToImpedance(voltage);

            Assert.Null(Record.Exception(() => voltage.Freq = 60));
        }
    }
}

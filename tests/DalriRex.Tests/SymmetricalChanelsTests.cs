/*
 * Tests the channels that the Symmetrical and ShortABC extensions derive from three phase
 * channels. The common input is a balanced set of unit currents at 0, -120° and +120°. The tests
 * check the derived values, that a phase edit updates the components, and that editing a component
 * or the ShortABC amplitude rewrites the phases.
 */
using System;
using System.Linq;
using DalriRex.AnalogOutput;
using DalriRex.AnalogOutput.Base;
using QuaneDor.Info.Base;
using Xunit;

namespace DalriRex.Tests
{
    /// <summary>
    /// Симметричные составляющие, которые редактор аналоговых выходов строит по фазам
    /// </summary>
    public class SymmetricalChanelsTests
    {
        /// <summary>
        /// 120 degrees in radians, about 2.094; the tests treat Angle as radians.
        /// </summary>
        private static readonly double deg120 = 120 * Math.PI / 180;

        private static Chanel[] BalancedCurrents()
        {
            return new[]
            {
                new Chanel { Phase = Phase.A, Amp = 1, Angle = 0 },
                new Chanel { Phase = Phase.B, Amp = 1, Angle = -deg120 },
                new Chanel { Phase = Phase.C, Amp = 1, Angle = deg120 },
            };
        }

        [Fact]
        public void BalancedPhasesGivePositiveSequenceOnly()
        {
            var result = BalancedCurrents().Symmetrical().ToList();

            Assert.Equal(new[] { "I1", "I2", "I0" }, result.Select(p => p.Name));
            Assert.Equal(1, result[0].Amp, 6);
            Assert.Equal(0, result[1].Amp, 6);
            Assert.Equal(0, result[2].Amp, 6);
        }

        [Fact]
        public void PhaseChangeRecalculatesComponents()
        {
            var phases = BalancedCurrents();
            var result = phases.Symmetrical().ToList();

            phases[0].Amp = 0;

            // These match the symmetrical-component formulas with a = 1∠120°. With Ia = 0, I1 =
            // (a·Ib + a²·Ic)/3 = (1∠0 + 1∠0)/3 = 2/3. I2 = (1∠120 + 1∠240)/3 has magnitude 1/3,
            // and I0 = (Ib + Ic)/3 = -1/3.
            Assert.Equal(2.0 / 3, result[0].Amp, 6);
            Assert.Equal(1.0 / 3, result[1].Amp, 6);
            Assert.Equal(1.0 / 3, result[2].Amp, 6);
        }

        [Fact]
        public void ComponentChangeRecalculatesPhases()
        {
            var phases = BalancedCurrents();
            var result = phases.Symmetrical().ToList();

            // With I2 and I0 still zero, a positive sequence of 2 must give three phases of
            // amplitude 2 that keep their 0, -120° and +120° angles.
            result[0].Amp = 2;

            foreach (var phase in phases)
                Assert.Equal(2, phase.Amp, 6);
            Assert.Equal(-deg120, phases[1].Angle, 6);
            Assert.Equal(deg120, phases[2].Angle, 6);
        }

        [Fact]
        public void ThreePhaseFaultAmplitudeDrivesBalancedPhases()
        {
            var phases = BalancedCurrents();
            // Building the Iabc channel zeroes the phase amplitudes straight away, as the next
            // assert checks. From then on its amplitude drives all three phases at the balanced
            // angles.
            var abc = phases.ShortABC().Single();
            Assert.Equal("Iabc", abc.Name);
            Assert.All(phases, p => Assert.Equal(0, p.Amp, 6));

            abc.Amp = 5;

            Assert.All(phases, p => Assert.Equal(5, p.Amp, 6));
            Assert.Equal(0, phases[0].Angle, 6);
            Assert.Equal(-deg120, phases[1].Angle, 6);
            Assert.Equal(deg120, phases[2].Angle, 6);
        }
    }
}

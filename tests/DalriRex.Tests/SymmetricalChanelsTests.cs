using System;
using System.ComponentModel;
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
        /// 120 degrees in radians, about 2.0944, since phase angles are set in radians.
        /// </summary>
        private static readonly double deg120 = 120 * Math.PI / 180;

        private class Data : QuaneDor.Info.ViewModel.AnalogInfo
        {
            public Data() : base(null, true)
            {
                m_pMagnitudeData = new QuaneDor.Info.ViewModel.AnalogData(this) { Min = 0, Max = 1000 };
                // A range of -10 to 10 holds any angle up to ±2π radians.
                m_pPhaseData = new QuaneDor.Info.ViewModel.AnalogData(this) { Min = -10, Max = 10 };
                m_pFreqData = new QuaneDor.Info.ViewModel.AnalogData(this) { Min = 0, Max = 1000 };
            }
        }

        /// <summary>
        /// Фаза прибора: тип 0 - ток
        /// </summary>
        private class Chanel : IVirtualAnalogChanel, INotifyPropertyChanged
        {
            private double _amp, _angle, _freq = 50;
            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// Components follow the phases through PropertyChanged only, because ValueChange drops
            /// every handler here.
            /// </summary>
            public event EventHandler<ValueChangeEvent> ValueChange { add { } remove { } }
            private void Raise(string name) { PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name)); }
            public double Amp { get { return _amp; } set { _amp = value; Raise("Amp"); } }
            public double Angle { get { return _angle; } set { _angle = value; Raise("Angle"); } }
            public double Freq { get { return _freq; } set { _freq = value; Raise("Freq"); } }
            public int Phase { get; set; }
            public bool IsEnabled { get; set; }
            public int Index { get; set; }
            public string Name { get; set; }
            public string Identifier { get; set; }
            public int Type { get; set; }
            public SourceTypeEnum SourceType { get; set; }
            public IAnalogInfo AnalogInfo { get; } = new Data();
            public bool Lock { get; private set; }
            public void SetLock() { Lock = true; }
            public void ReleaseLock() { Lock = false; }
        }

        /// <summary>
        /// Unit currents in A-B-C order, with B lagging A by 120° and C leading it, so only the
        /// positive sequence is present.
        /// </summary>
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

            // The components were built before this change and follow it. With Ia = 0, I1 = (0 + 1
            // + 1)/3 = 2/3, while I2 and I0 each sum to -1, giving 1/3.
            phases[0].Amp = 0;

            Assert.Equal(2.0 / 3, result[0].Amp, 6);
            Assert.Equal(1.0 / 3, result[1].Amp, 6);
            Assert.Equal(1.0 / 3, result[2].Amp, 6);
        }

        [Fact]
        public void ComponentChangeRecalculatesPhases()
        {
            var phases = BalancedCurrents();
            var result = phases.Symmetrical().ToList();

            // Raising I1 scales every phase to 2 and keeps the 120° spacing of the balanced set.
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
            // Creating the three-phase fault component zeroes every phase until its amplitude is
            // set.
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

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
        private class Data : QuaneDor.Info.ViewModel.AnalogInfo
        {
            public Data(SourceTypeEnum sourceType) : base(null, true)
            {
                SourceType = sourceType;
                m_pMagnitudeData = new QuaneDor.Info.ViewModel.AnalogData(this) { Min = 0, Max = 1000 };
                m_pPhaseData = new QuaneDor.Info.ViewModel.AnalogData(this) { Min = -10, Max = 10 };
                m_pFreqData = new QuaneDor.Info.ViewModel.AnalogData(this) { Min = 0, Max = 1000 };
            }
        }

        /// <summary>
        /// Фаза A прибора, сообщающая об изменении амплитуды и частоты
        /// </summary>
        private class Chanel : IVirtualAnalogChanel
        {
            private double _amp, _freq;
            public Chanel(SourceTypeEnum sourceType) { AnalogInfo = new Data(sourceType); }
            public event EventHandler<ValueChangeEvent> ValueChange;
            public double Amp { get { return _amp; } set { _amp = value; ValueChange?.Invoke(this, new ValueChangeEvent { ValueType = ValueChangeEvent.Type.Amp }); } }
            public double Angle { get; set; }
            public double Freq { get { return _freq; } set { _freq = value; ValueChange?.Invoke(this, new ValueChangeEvent { ValueType = ValueChangeEvent.Type.Freq }); } }
            public int Phase { get; set; }
            public bool IsEnabled { get; set; }
            public int Index { get; set; }
            public string Name { get; set; }
            public string Identifier { get; set; }
            public int Type { get; set; }
            public SourceTypeEnum SourceType { get; set; }
            public IAnalogInfo AnalogInfo { get; }
            public bool Lock { get; private set; }
            public void SetLock() { Lock = true; }
            public void ReleaseLock() { Lock = false; }
        }

        private static IList<IVirtualAnalogChanel> ToImpedance(params IVirtualAnalogChanel[] parent)
        {
            return (IList<IVirtualAnalogChanel>)typeof(IVirtualAnalogChanel).Assembly.GetType("DalriRex.AnalogOutput.ViewModel.AnalogDataExtentions")
                .GetMethod("ToImpedance").Invoke(null, new object[] { parent });
        }

        [Fact]
        public void CurrentChangeRecalculatesImpedance()
        {
            var voltage = new Chanel(SourceTypeEnum.Voltage) { Amp = 100 };
            var current = new Chanel(SourceTypeEnum.Current) { Amp = 2 };
            var impedance = ToImpedance(voltage, current).Single();
            Assert.Equal(50, impedance.Amp, 6);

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

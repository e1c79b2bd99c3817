/*
 * Provides a test double for a device channel. Chanel stores amplitude, angle and frequency, and
 * each set of these raises both PropertyChanged and ValueChange, so code that subscribes to either
 * one sees the edit. Data gives each channel an AnalogInfo of the chosen source type, with fixed
 * magnitude, phase and frequency ranges.
 */
using System;
using System.ComponentModel;
using DalriRex.AnalogOutput.Base;
using QuaneDor.Info.Base;

namespace DalriRex.Tests
{
    internal class Data : QuaneDor.Info.ViewModel.AnalogInfo
    {
        public Data(SourceTypeEnum sourceType) : base(null, true)
        {
            SourceType = sourceType;
            // Magnitude and frequency span 0 to 1000 and phase spans -10 to 10. The test values
            // used here fit inside these ranges, such as amplitude 100 or angles of about ±2.094.
            m_pMagnitudeData = new QuaneDor.Info.ViewModel.AnalogData(this) { Min = 0, Max = 1000 };
            m_pPhaseData = new QuaneDor.Info.ViewModel.AnalogData(this) { Min = -10, Max = 10 };
            m_pFreqData = new QuaneDor.Info.ViewModel.AnalogData(this) { Min = 0, Max = 1000 };
        }
    }

    /// <summary>
    /// Канал прибора, сообщающий об изменении амплитуды, угла и частоты: тип 0 - ток
    /// </summary>
    internal class Chanel : IVirtualAnalogChanel, INotifyPropertyChanged
    {
        /// <summary>
        /// Frequency starts at 50, while amplitude and angle start at 0.
        /// </summary>
        private double _amp, _angle, _freq = 50;
        public Chanel(SourceTypeEnum sourceType = default(SourceTypeEnum)) { AnalogInfo = new Data(sourceType); }
        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler<ValueChangeEvent> ValueChange;
        /// <summary>
        /// PropertyChanged fires before ValueChange. There is no equality check, so setting the
        /// same value again still notifies both events.
        /// </summary>
        private void Raise(string name, ValueChangeEvent.Type type)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            ValueChange?.Invoke(this, new ValueChangeEvent { ValueType = type });
        }
        public double Amp { get { return _amp; } set { _amp = value; Raise("Amp", ValueChangeEvent.Type.Amp); } }
        public double Angle { get { return _angle; } set { _angle = value; Raise("Angle", ValueChangeEvent.Type.Phase); } }
        public double Freq { get { return _freq; } set { _freq = value; Raise("Freq", ValueChangeEvent.Type.Freq); } }
        public int Phase { get; set; }
        public bool IsEnabled { get; set; }
        public int Index { get; set; }
        public string Name { get; set; }
        public string Identifier { get; set; }
        public int Type { get; set; }
        public SourceTypeEnum SourceType { get; set; }
        public IAnalogInfo AnalogInfo { get; }
        /// <summary>
        /// Lock is only toggled by SetLock and ReleaseLock; nothing in Chanel reads it.
        /// </summary>
        public bool Lock { get; private set; }
        public void SetLock() { Lock = true; }
        public void ReleaseLock() { Lock = false; }
    }
}

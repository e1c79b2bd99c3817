using System;
using QuaneDor.Info.Base;
using RetBase.Sequencer;

namespace DalriRex.AnalogOutput.Base
{
    /// <summary>
    /// Канал редактора аналоговых выходов: реальный или виртуальный (линейный, симметричная
    /// составляющая, мощность, сопротивление), с данными AnalogInfo и блокировкой на время
    /// пересчёта связанных каналов.
    /// </summary>
    public interface IVirtualAnalogChanel : IAnalogChanel
    {
        SourceTypeEnum SourceType { get; set; }

        IAnalogInfo AnalogInfo { get; }

        /// <summary>
        /// Изменение амплитуды, фазы или частоты канала
        /// </summary>
        event EventHandler<ValueChangeEvent> ValueChange;

        bool Lock { get; }

        void SetLock();

        void ReleaseLock();
    }
}

using QuaneDor.Info.ViewModel;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace QuaneDor.Info.Base
{
    /// <summary>
    /// Description of an analog channel: its settings, measured data, ranges and owning device.
    /// </summary>
    public interface IAnalogInfo : IGuid
    {
        /// <summary>
        /// Вкл/выкл сигнала
        /// </summary>
        Nullable<bool> IsEnabled { get; set; }
        /// <summary>
        /// Индекс сигнала
        /// </summary>
        int Index { get; set; }
        /// <summary>
        /// Название сигнала
        /// </summary>
        String Name { get; set; }

        /// <summary>
        /// Модуль
        /// </summary>
        IAnalogData Magnitude { get; }
        /// <summary>
        /// Фаза
        /// </summary>
        IAnalogData Phase { get; }
        /// <summary>
        /// Частота
        /// </summary>
        IAnalogData Freq { get; }
        /// <summary>
        /// Частота дисректизации
        /// </summary>
        double SampleRate { get; }
        /// <summary>
        /// Тип генерируемого сигнала
        /// </summary>
        SourceTypeEnum SourceType { get; }
        /// <summary>
        /// Тип канала по умолчанию
        /// </summary>
        AnalogChanelIDEnum ChanelTypeDefault { get; }
        /// <summary>
        /// Тип канала текущий
        /// </summary>
        AnalogChanelIDEnum ChanelType { get; set; }
        /// <summary>
        /// Статус канала
        /// 
        /// </summary>
        AnalogChanelStatusEnum ChanelStatus { get; }
        /// <summary>
        /// Список диапазонов
        /// </summary>
        IList<AnalogRange> RangeList { get; }
        /// <summary>
        /// Выбранный диапазон
        /// </summary>
        AnalogRange SelectedRange { get; set; }
        /// <summary>
        /// Whether the channel offers selectable ranges.
        /// </summary>
        bool IsHaveRange { get; }
        /// <summary>
        /// Parent is null for a channel that is not inside a group.
        /// </summary>
        AnalogInfo Parent { get; }
        Retom ParentRetom { get; }
        bool IsContainsRetom(Retom retom);
        bool IsContainsRetomAndEnabled(Retom retom);
        XElement Serialize();
    }
}

/*
 * Passes the oscilloscope switch and time set through IInfo to every working device, storing each
 * value in _infoModel first and then notifying listeners.
 */
using System;

namespace QuaneDor.Info.Base
{
    /// <summary>
    /// Установка общих настроек осциллографа через IInfo: значение хранится в модели и
    /// передается всем рабочим устройствам
    /// </summary>
    public partial class InfoBase
    {
        bool? IInfo.IsOscilloscopeOn
        {
            get { return IsOscilloscopeOn; }
            set
            {
                // An unchanged value returns early, so devices and listeners hear nothing. A null
                // is stored in the model, but devices receive false.
                if (_infoModel.IsOscilloscopeOn == value)
                    return;
                _infoModel.IsOscilloscopeOn = value;
                foreach (Retom retom in WorkingRetoms)
                    retom.IsOscilloscopeOn = value.GetValueOrDefault();
                RaisePropertyChanged("IsOscilloscopeOn");
            }
        }

        double IInfo.OscilloscopeTime
        {
            get { return OscilloscopeTime; }
            set
            {
                if (_infoModel.OscilloscopeTime == value)
                    return;
                _infoModel.OscilloscopeTime = value;
                foreach (Retom retom in WorkingRetoms)
                    retom.OscilloscopeTime = value;
                RaisePropertyChanged("OscilloscopeTime");
            }
        }
    }
}

using System;

namespace QuaneDor.Driver
{
    /// <summary>
    /// Internal copy of the oscilloscope setting calls, kept off the public interface.
    /// </summary>
    internal interface IDriverInternal
    {
        /// <summary>
        /// Установка настроек осцилографа
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        bool SetADCSettings(OscilloscopeSettingsStructure settings);
        /// <summary>
        /// Same as above, then runs postCommandAction.
        /// </summary>
        bool SetADCSettings(OscilloscopeSettingsStructure settings, Action postCommandAction);

    }
}

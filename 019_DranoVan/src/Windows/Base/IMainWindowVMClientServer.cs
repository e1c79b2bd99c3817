using RetBase.Threading.PipePool;
using DranoVan.Threading.Communication.Enums;
using DranoVan.Threading.Communication.Resources;
using DranoVan.Tools;
using DranoVan.Windows.Resources;
using System;
using System.Timers;
using Xceed.Wpf.Toolkit;

namespace DranoVan.Windows.Base
{
    /// <summary>
    /// Pool client or server that also carries the driver's advanced read/write mode.
    /// </summary>
    public interface IMainWindowVMClientServer : IPool
    {
        /// <summary>
        /// Handler that applies the mode. The bool is the requested state.
        /// </summary>
        Action<bool, object> SetAdvancedModeAction { get; set; }

        /// <summary>
        /// Handler that reports the current mode. GetAdvancedMode returns its result.
        /// </summary>
        Func<bool> GetAdvancedModeFunction { get; set; }

        /// <summary>
        /// Задать режим расширенного чтения или записи драйвера
        /// </summary>
        /// <param name="isAdvanced">true - запрос режима, false - восстановление режима</param>
        void SetAdvancedMode(bool isAdvanced);

        /// <summary>
        /// Получить состояние расзирения чтения или запси драйвера
        /// </summary>
        bool GetAdvancedMode();
    }
}

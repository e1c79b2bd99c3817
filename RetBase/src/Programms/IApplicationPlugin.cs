using System;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;

namespace RetBase.Programms
{
    /// <summary>
    /// Программа (плагин), которую оболочка находит через MEF и запускает
    /// </summary>
    public interface IApplicationPlugin
    {
        /// <summary>
        /// Название программы
        /// </summary>
        object ApplicationTitle { get; }

        /// <summary>
        /// Иконка программы (System.Drawing.Icon или Image)
        /// </summary>
        object ApplicationIcon { get; }

        CultureInfo ApplicationCulture { set; }

        Assembly ApplicationAssembly { get; }

        Version ApplicationVersionInformation { get; }

        void ApplicationRun();

        bool IsRunning { get; }

        IntPtr MainWindowHandle { get; }

        Process Process { get; }
    }
}

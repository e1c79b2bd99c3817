using System.Threading;

namespace RetBase.Tools
{
    /// <summary>
    /// Общие константы
    /// </summary>
    public static class GlobalConstants
    {
        /// <summary>
        /// Точность сравнения вещественных значений
        /// </summary>
        public const double epsilon = 1e-6;

        /// <summary>
        /// Номинальная частота сети, Гц
        /// </summary>
        public const double Freq = 50.0;

        /// <summary>
        /// Вызов из главного (UI) потока программы
        /// </summary>
        public static bool IsMainThread()
        {
            return Thread.CurrentThread.ManagedThreadId == 1;
        }
    }
}

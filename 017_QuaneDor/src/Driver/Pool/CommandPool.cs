using System;
using ZRetEx;

namespace QuaneDor.Driver.Pool
{
    /// <summary>
    /// Структура пула
    /// </summary>
    public class CommandPoolSlot
    {
        /// <summary>
        /// Делегат выполнения команды(комманда, коммадные данные)
        /// </summary>
        public Func<CZRetExDoc, object, bool> command { get; set; }
        /// <summary>
        /// Данные to command
        /// </summary>
        public Object commandData { get; set; }

    }

    /// <summary>
    /// Пул для комманд
    /// </summary>
    public class CommandPool:Pool<CommandPoolSlot>
    {
        public CommandPool(int maxCapacity)
            : base(maxCapacity)
        {
            // The base constructor already throws ArgumentOutOfRangeException for values below 1,
            // so this check is never reached.
            if (maxCapacity < 1)
                throw new IndexOutOfRangeException();
        }

    }


}

/*
 * Exception that carries the failing command's enum value and the integer result code, and puts
 * both into its message.
 */
using System;

namespace RetBase.Threading
{
    /// <summary>
    /// Команда, посланная через пул, вернула код ошибки
    /// </summary>
    public class PoolException : Exception
    {
        public PoolException(Enum commandEnum, int resultCode)
            : base(String.Format("Command {0} failed with result {1}", commandEnum, resultCode))
        {
            CommandEnum = commandEnum;
            ResultCode = resultCode;
        }

        /// <summary>
        /// Both properties are set only by the constructor.
        /// </summary>
        public Enum CommandEnum { get; private set; }

        public int ResultCode { get; private set; }
    }
}

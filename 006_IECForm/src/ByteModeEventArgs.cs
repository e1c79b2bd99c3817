using System;

namespace IECForm
{
    /// <summary>
    /// Дополнительный аргумент для события сменыы типа работы
    /// </summary>
    public class ByteModeEventArgs : EventArgs
    {
        byte mode;                  //тип работы

        /// <summary>
        /// Carries a single byte mode value to the event handler.
        /// </summary>
        public ByteModeEventArgs(byte mode)
        {
            this.Mode = mode;
        }

        public byte Mode { get => mode; set => mode = value; }
    }
}

using System;

namespace RetBase.Threading
{
    /// <summary>
    /// Аргумент события с признаком "обработано"
    /// </summary>
    public class EventArgsHandled : EventArgs
    {
        public bool Handled { get; set; }
    }
}

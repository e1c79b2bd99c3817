using System;

namespace RetBase.Log
{
    /// <summary>
    /// Аргумент события Logging.LogEvent
    /// </summary>
    public class LoggingEvent : EventArgs
    {
        public LoggingEvent(LogMessageItem message)
        {
            Message = message;
        }

        public LogMessageItem Message { get; private set; }
    }
}

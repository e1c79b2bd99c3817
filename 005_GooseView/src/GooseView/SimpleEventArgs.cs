/*
 * Carries one text message to event handlers as EventArgs.
 */
using System;

namespace GooseView
{
    public class SimpleEventArgs : EventArgs
    {
        public string Message { get; set; }

        public SimpleEventArgs(string message)
        {
            Message = message;
        }
    }
}

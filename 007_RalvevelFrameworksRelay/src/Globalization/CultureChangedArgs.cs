/*
 * Event data that carries the culture that has just become active.
 */
using System;
using System.Globalization;

namespace Ralvevel.Frameworks.Relay.Globalization
{
    public class CultureChangedArgs : EventArgs
    {
        public readonly CultureInfo Culture;

        public CultureChangedArgs(CultureInfo culture)
        {
            this.Culture = culture;
        }
    }
}

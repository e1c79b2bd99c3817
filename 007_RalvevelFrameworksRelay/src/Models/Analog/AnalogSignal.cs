/*
 * Declares an analog signal state type that adds only a parameterless constructor to
 * NotificationBaseStructure.
 */
namespace Ralvevel.Frameworks.Relay.Models.Analog
{
    using Ralvevel.Frameworks.Relay.ComponentModel;

    /// <summary>
    /// Analog signal state
    /// </summary>
    public class AnalogSignal : NotificationBaseStructure                
    {
#pragma warning disable 1591
        public AnalogSignal()
        { }
#pragma warning restore 1591
    }
}

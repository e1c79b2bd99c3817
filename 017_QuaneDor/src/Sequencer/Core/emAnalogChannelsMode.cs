/*
 * Internal choice between running channels Independent and a Fault mode.
 */
namespace QuaneDor.Sequencer.Core {
    internal enum emAnalogChannelsMode
    {
        Independent,
        Fault
    }
}

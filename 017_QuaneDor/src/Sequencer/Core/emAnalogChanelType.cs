/*
 * Tells whether an analog channel carries current or voltage.
 */
namespace QuaneDor.Sequencer.Core {
    public enum emAnalogChannelType {
        Current,
        Voltage
    }
}

/*
 * Output contact starting state; Off is zero, so default-initialised values are Off.
 */
namespace QuaneDor.Sequencer.Core {
    internal enum emOutContInitState {
        Off,
        On
    }
}

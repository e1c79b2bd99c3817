/*
 * Fault kinds: A, B or C to N, three phase pairs, and all three phases.
 */
namespace QuaneDor.Sequencer.Core {
    internal enum emFaultType {
        AN,
        BN,
        CN,
        AB,
        BC,
        CA,
        ABC
    }
}

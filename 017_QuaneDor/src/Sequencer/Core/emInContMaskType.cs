/*
 * Picks OR or AND for combining input contacts in a mask.
 */
namespace QuaneDor.Sequencer.Core {
    internal enum emInContMaskType {
        OR,
        AND
    }
}

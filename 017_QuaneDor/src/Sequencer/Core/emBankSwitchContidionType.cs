/*
 * Chooses what switches banks: elapsed time, or an OR or AND contact mask.
 */
namespace QuaneDor.Sequencer.Core {
    internal enum emBankSwitchContidionType {
        Time,
        OrContactsMask,
        AndContactsMask
    }
}

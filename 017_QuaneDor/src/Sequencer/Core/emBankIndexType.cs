/*
 * Marks a bank index as Absolute or Relative; internal to the assembly.
 */
namespace QuaneDor.Sequencer.Core {
    internal enum emBankIndexType {
        Absolute,
        Relative
    }
}

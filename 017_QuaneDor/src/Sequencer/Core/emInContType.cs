/*
 * Input contact kinds NO and NC; NO is the default zero value.
 */
namespace QuaneDor.Sequencer.Core {
    internal enum emInContType {
        NO,
        NC       
    }
}

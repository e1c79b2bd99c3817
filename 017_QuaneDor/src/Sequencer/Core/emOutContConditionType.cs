/*
 * Output-contact trigger source: process start, bank start, or OR/AND of input contacts.
 */
namespace QuaneDor.Sequencer.Core {
    internal enum emOutContConditionType {
        FromStartProcess,
        FromStartBank,
        FromOrInContacts,
        FromAndInContacts
    }
}

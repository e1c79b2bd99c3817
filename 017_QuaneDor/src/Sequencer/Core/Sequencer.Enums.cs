/*
 * Defines emPhase, naming phases A, B, C and N by position 0 to 3.
 */
namespace QuaneDor.Sequencer.Core {
    public enum emPhase { A,B,C,N }
}

/*
 * Lists preset layouts for virtual outputs, with Castom as 0.
 */
namespace QuaneDor.Info.Enums
{
    public enum DefaultVirtualOutputConfigEnum
    {
        Castom,
        Phase3,
        Phase3_Phase3,
        Phase3_1n,
        Phase3_2x,
        Phase1_3x,
        Phase1_6x,
        Phase1_2x,
        PhaseC_DC,
        PhaseC_AB,
        /// <summary>
        /// NotSet, DO_NOT_GROUP and None all equal 10, so they compare equal and ToString may print
        /// any of them.
        /// </summary>
        NotSet,
        DO_NOT_GROUP = NotSet,
        None = NotSet
    }
}

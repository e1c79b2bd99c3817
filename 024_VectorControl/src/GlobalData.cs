namespace VectorControl
{
    /// <summary>
    /// Глобал data
    /// </summary>
    class GlobalData
    {
        public static int CountPhases = 3; //  3 фазы
        /// <summary>
        /// At zero, the per-stream loops in DataGridControl write nothing until this is set.
        /// </summary>
        public static int CountPotoks = 0;
        public static int CountSignalsInPotok = 8;
    }
}

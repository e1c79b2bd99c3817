namespace DranoVan.RetomConfig.Enums
{
    /// <summary>
    /// Коэффициент трансформации п10-ти амперных гальванических преобразователей
    /// </summary>
    public struct Ret10CTEnum
    {
        /// <summary>
        /// Коэффициент трансформации 5/10 А
        /// </summary>
        public const double CT_1_5 = 5d;

        /// <summary>
        /// Коэффициент трансформации 10/10 А
        /// </summary>
        public const double CT_1_10 = 10d;

        /// <summary>
        /// Коэффициент трансформации 50/10 А
        /// </summary>
        public const double CT_10_1 = 0.1d;
    }
}

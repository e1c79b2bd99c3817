namespace DranoVan.RetomConfig.Enums
{
    /// <summary>
    /// Коэффициент трансформации т5-ти амперных гальванических преобразователей
    /// </summary>
    public struct RetTNCTEnum
    {
        /// <summary>
        /// Коэффициент трансформации 5/√3 А
        /// </summary>
        public const double CT_SQRT3_1 = 0.57735026918962576450914878050196d;

        /// <summary>
        /// Коэффициент трансформации 1/1 А
        /// </summary>
        public const double CT_1_1 = 1d;

        /// <summary>
        /// Коэффициент трансформации 1/√3 А
        /// </summary>
        public const double CT_1_SQRT3 = 1.7320508075688772935274463415059d;

        /// <summary>
        /// Коэффициент трансформации 1/5 А
        /// </summary>
        public const double CT_1_5 = 5d;
    }
}

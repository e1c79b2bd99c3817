namespace QuaneDor.Info
{
    public class Constant
    {
        /// <summary>
        /// Проверка чисел с плавающей точкой на равенство и эпсилон
        /// </summary>
        public const double epsilon = 1E-09;
    }
}

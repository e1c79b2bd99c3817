using System.Numerics;
using MathNet.Numerics.IntegralTransforms;

namespace DiagramsOscilograms
{
    /// <summary>
    /// Быстрое преобразование Фурье
    /// </summary>
    public static class FFT
    {
        /// <summary>
        /// Прямое преобразование на месте; длина массива - степень двойки
        /// </summary>
        public static Complex[] fft(Complex[] x)
        {
            Fourier.Forward(x, FourierOptions.Matlab);
            return x;
        }
    }
}

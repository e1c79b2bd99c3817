using System;
using System.Numerics;

namespace Sequencer.Core
{
    public static class Constants
    {
        /*Constants*/
        public static double cst2PI = Math.PI * 2;
        public static double cstPIdiv2 = Math.PI / 2;
        public static double cst2div3PI = Math.PI * 2 / 3;
        public static double cst4div3PI = Math.PI * 4 / 3;
        public static double cstSqrt2 = Math.Sqrt(2);
        public static double cstSqrt3 = Math.Sqrt(3);
        public static double cstIxx = 1.0;
        /// <summary>
        /// Номинальное фазное напряжение: 100/sqrt(3), около 57.74 В.
        /// </summary>
        public static double cstUxx = 100.0 / cstSqrt3;
        public static double cstNominalFreq = 50.0;
        public static double cstUlnMax = 100.0; //В
        public static double cstUllMax = cstUlnMax * Math.Sqrt(3); //В
        public static double cstIMax = 20.0; //A
        public static double cstIincrement = cstIxx;
        public static double cstUincrement = 10.0;

        /// <summary>
        /// Оператор поворота a = e^(j*120°) и a^2 = e^(j*240°) для симметричных составляющих.
        /// </summary>
        public static Complex a = Complex.FromPolarCoordinates(1.0, cst2div3PI);
        public static Complex a2 = Complex.FromPolarCoordinates(1.0, cst4div3PI);

        /// <summary>
        /// Длительность банка (сек), передаваемая прибору, когда банк завершается по условию оператора.
        /// </summary>
        public static double cstMaxBankTime = 1000.0;
        /// <summary>
        /// Частота дискретизации (Гц) расчётных отсчётов сигналов.
        /// </summary>
        public static double DefaultSampleRate = 10000.0;

        /// <summary>
        /// Предельные количества банков, условий, гармоник, файлов и оценок.
        /// </summary>
        public static int cstBankMaxCount = 100;
        public static int cstBankSwitchConditionsMaxNum = 100;
        public static int cstOutContactsConditionsMaxNum = 100;
        public static int cstHarmonicsMaxNum = 50;
        public static int cstComtradeFilesMaxNum = 10;
        public static int cstComtradeRecordsMaxNum = 100;
        public static int cstTimeAssessmentsMaxNum = 100;
        /*Constants*/
    }
}

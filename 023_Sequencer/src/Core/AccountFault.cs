using System;
using ComplexThreePhaseSystem = QuaneDor.Sequencer.Core.ComplexThreePhaseSystem;

namespace Sequencer.Core
{
    /// <summary>
    /// Класс используется для подсчёта токов и напряжений с учётом аварий
    /// </summary>
    public static class AccountFault
    {
        /// <summary>
        /// Функция высчитывает напряжения и токи при аварии в виде комплексных чисел
        /// </summary>
        /// <param name="type">Тип аварии</param>
        /// <param name="val">начальное напряжение или ток</param>
        /// <param name="angle">угол начального напряжения или тока</param>
        /// <param name="predVal">предаварийное начальное напряжение или ток</param>
        /// <returns>Значения </returns>
        private static ComplexThreePhaseSystem CalcPhaseFault(int type, double val, double angle, double predVal)
        {
            // Phases not overwritten below keep this pre-fault system, built from predVal at angle
            // 0.
            ComplexThreePhaseSystem analResult = new ComplexThreePhaseSystem(predVal, 0d);
            //рассчитываем фазорное значение в руках
            System.Numerics.Complex hand = System.Numerics.Complex.FromPolarCoordinates(val, angle);
            // Any other type returns the unrotated pre-fault system. CalcFault only sends 0, 1, 2,
            // 7, 8 and 9 here.
            switch (type)
            {
                case 0://A
                    // Rotate runs before the faulted phase is assigned, so only the healthy phases
                    // turn and the faulted phase keeps exactly val at angle.
                    analResult.Rotate(angle);
                    analResult.A = hand;
                    break;
                case 1:
                    analResult.Rotate(Core.Constants.cst2div3PI + angle);
                    analResult.B = hand;
                    break;
                case 2:
                    analResult.Rotate(Core.Constants.cst4div3PI + angle);
                    analResult.C = hand;
                    break;
                // Cases 7, 8 and 9 fault two phases at the magnitude of hand, offset from angle by
                // cst4div3PI or cst2div3PI. Case 8 leaves A at the rotated pre-fault value.
                case 7://m1
                    analResult.Rotate(angle);
                    analResult.A = hand;
                    analResult.B = System.Numerics.Complex.FromPolarCoordinates(hand.Magnitude, Core.Constants.cst4div3PI + angle);
                    break;
                case 8://m2
                    analResult.Rotate(angle);
                    analResult.B = System.Numerics.Complex.FromPolarCoordinates(hand.Magnitude, Core.Constants.cst4div3PI + angle);
                    analResult.C = System.Numerics.Complex.FromPolarCoordinates(hand.Magnitude, Core.Constants.cst2div3PI + angle);
                    break;
                case 9://m3
                    analResult.Rotate(angle);
                    analResult.A = hand;
                    analResult.C = System.Numerics.Complex.FromPolarCoordinates(hand.Magnitude, Core.Constants.cst2div3PI + angle);
                    break;
            }
            return analResult;//возвращаем получившуюся систему
        }
        private static ComplexThreePhaseSystem Calc2PhaseFault(int chanType, int type, double val, double angle, double predVal)
        {
            ComplexThreePhaseSystem analResult = new ComplexThreePhaseSystem(predVal, 0d);
            //для тока аварии, амплитуда должна быть вдвое меньше, чтобы IA = -IB 
            if (chanType == (int)emAnalogChannelSourceType.Current)val /= 2d;
            //считаем значения фазоров в ветках
            System.Numerics.Complex teta1 = new System.Numerics.Complex(val, -predVal/2d);
            System.Numerics.Complex teta2 = new System.Numerics.Complex(-val, -predVal/2d);
            switch (type)
            {
                case 3://двухфазн1 (AB)
                    // This fixed turn only reaches C, because A and B are overwritten next.
                    // Rotate(angle) afterwards turns all three together, unlike the single-phase
                    // cases.
                    analResult.Rotate(-0.5235987755982988);//двухфаз1
                    analResult.A = teta1;
                    analResult.B = teta2;
                    analResult.Rotate(angle);
                    break;
                case 4://двухфазн2 (BC)
                    // As in case 3, the fixed turn only reaches A before angle turns all three.
                    analResult.Rotate(Constants.cstPIdiv2);//двухфаз2
                    analResult.B = teta1;
                    analResult.C = teta2;
                    analResult.Rotate(angle);
                    break;
                case 5://двухфазн3 (CA)
                    // As in case 3, the fixed turn only reaches B before angle turns all three.
                    analResult.Rotate(-2.6179938779914944);//двухфаз3
                    analResult.C = teta1;
                    analResult.A = teta2;
                    analResult.Rotate(angle);
                    break;
            }
            return analResult;//возвращаем рассчитанную структуру
        }
        private static ComplexThreePhaseSystem Calc3PhaseFault(int type, double val, double angle)
        {
            //просто возвращаем значение
            return new ComplexThreePhaseSystem(val, angle);
        }
        /// <summary>
        /// Рассчитывает значения фазных напряжения или тока при различных типах аварии
        /// </summary>
        /// <param name="chanType">Тип считаемого сигнала: напряжение или ток</param>
        /// <param name="type">Тип аварии</param>
        /// <param name="val">начальное напряжение или ток</param>
        /// <param name="angle">угол начального напряжения или тока</param>
        /// <param name="predVal">предаварийное начальное напряжение или ток</param>
        /// <returns>структура, в которой храняться рассчитанные напряжения или токи</returns>
        public static ComplexThreePhaseSystem CalcFault(int chanType, int type, double val, double angle, double predVal)
        {
            // в зависимости от типа аварии вычисляем начальное напряжения или ток 
            switch (type)
            {
                case 0: case 1: case 2: case 7: case 8: case 9://короткие
                    return CalcPhaseFault(type, val, angle, predVal);
                case 3: case 4: case 5://двухфазные
                    return Calc2PhaseFault(chanType, type, val, angle, predVal);
                case 6://трёхфазные
                    // predVal is not used for a three-phase fault.
                    return Calc3PhaseFault(type, val, angle);
                // Unknown fault types give an all-zero system rather than an exception.
                default: return new ComplexThreePhaseSystem(0d, 0d);
            }
        }
        /// <summary>
        /// Рассчитывает максимальное значение напряжения для случая двухфазной аварии
        /// </summary>
        /// <param name="type">Тип аварии</param>
        /// <param name="uPhase">Фазное напряжения</param>
        /// <returns></returns>
        public static double CalcFaultUmax(int type, double uPhase)
        {
            //для двухфазных аварий высчитываем максимальное линейное напряжение
            if (type >= 3 && type <= 5)//двухфазн
                return 2d * Math.Sqrt(uPhase * uPhase - Core.Constants.cstUxx * Core.Constants.cstUxx / 4d);
            else
                return uPhase;
        }
        /// <summary>
        /// рассчитывает фазные значения тока или напряжения из симметричных составляющих
        /// </summary>
        /// <param name="NullVal">Нулевая </param>
        /// <param name="PositiveVal">Прямая фаза</param>
        /// <param name="NegativeVal">Обратная фаза</param>
        /// <returns></returns>
        public static ComplexThreePhaseSystem CalcFromSymComponents(System.Numerics.Complex NullVal, System.Numerics.Complex PositiveVal, System.Numerics.Complex NegativeVal)
        {
            // Inverse sum of symmetrical components. With only PositiveVal set, A equals it, and B
            // and C are it times a2 and a.
            ComplexThreePhaseSystem analResult = new ComplexThreePhaseSystem(0d, 0d);
            analResult.A = NullVal + PositiveVal + NegativeVal;
            analResult.B = NullVal + Core.Constants.a2 * PositiveVal + Core.Constants.a * NegativeVal;
            analResult.C = NullVal + Core.Constants.a * PositiveVal + Core.Constants.a2 * NegativeVal;
            return analResult;//возвращаем рассчитанную структуру
        }
    }
}

using System;

namespace Ralvevel.Frameworks.Relay.Numeric
{
    public static class LimiterHelper
    {
        /// <summary>
        /// Устанавливает ограниченное значение.
        /// </summary>
        /// <param name="min">Минимально допустимое значениее. По умолчанию "Double.NegativeInfinity".</param>
        /// <param name="max">Максимально допустимое значение. По умолчанию "Double.PositiveInfinity".</param>
        /// <param name="step">Точность. Пример: 0.01 - округление до сотых. По умолчанию равно "0".</param>
        /// <returns>Значение входящие в интервал от "min" до "max" с заданной точностью "precision'.</returns>
        public static Double SetLimit(this Double value, Double min = Double.NegativeInfinity, Double max = Double.PositiveInfinity, Double step = 0.0)
        {
            Double result;
            IsLimited(value, min, max, step, out result);
            return result;
        }

        /// <summary>
        /// Проверяет заданное значение на нахождение в заданном диапазоне с определённой точностью.
        /// </summary>
        /// <param name="min">Минимальное значение диапахона.</param>
        /// <param name="max">Максимальное значение диапахона.</param>
        /// <param name="step">Точность. Пример: 0.01 - округление до сотых. При необходимости целочисленного округления следует использовать '0 < precision  < 1'. По умолчанию равно "0".</param>
        /// <param name="result">Значение заключённое в интервал от "min" до "max" с заданной точностью "precision". В случае неудачи - "NaN".</param>
        /// <returns>"False" в случае выхода заданного значения "value" за пределы диапазона, "True" в случае вхождения и "Null" в случае попадания в интервал с некорректной точностью.</returns>
        public static Boolean? IsLimited(this Double value, Double min, Double max, Double step, out Double result)
        {
            if (min > max)
            {
                Double temp = min;
                min = max;
                max = temp;
            }
            if (value < min)
            {
                result = min;
                return false;
            }
            if (value > max)
            {
                result = max;
                return false;
            }
            result = SetStepLimit(value, step);
            if (result == value)
                return true;
            else
                return null;
        }
        /// <summary>
        /// A step that is a power of ten no greater than 1 uses Math.Round with digits, for example
        /// 0.01 gives 2 digits. Other steps round the quotient in decimal, and fall back to double
        /// if the decimal conversion throws.
        /// </summary>
        private static Double SetStepLimit(Double value, Double step)
        {
            if (step == 0.0 || value == 0.0)
                return value;
            else if (step == 1.0 || step == -1.0)
                return Math.Round(value);
            else
            {
                Double stepPow = Math.Log10(step);
                if (stepPow == Math.Round(stepPow) && stepPow <= 0)
                    return Math.Round(value, -(Int32)stepPow, MidpointRounding.AwayFromZero);
                else
                    try
                    {
                        Decimal stepDecimal = new Decimal(step);
                        return (Double)((Decimal.Round(new Decimal(value) / stepDecimal, MidpointRounding.AwayFromZero)) * stepDecimal);
                    }
                    catch
                    {
                        return Math.Round(value / step, MidpointRounding.AwayFromZero) * step;
                    }
            }
        }
    }
}

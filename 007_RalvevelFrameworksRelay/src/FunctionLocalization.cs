
/*
 * Gives bilingual descriptions of functions and constants, grouped as math, numeric range,
 * transformer, tolerance and result. Each is a static method that passes an English sentence and
 * then a Russian one to LocalString.Create. The texts only describe what a function returns; no
 * calculation happens here, and nothing is kept between calls.
 */
namespace Ralvevel.Frameworks.Relay
{
    /// <summary>
    /// Локализация [от] функций.
    /// </summary>
    public static class FunctionLocalization
    {
        /// <summary>
        /// Math's methods are named like the members of .NET's System.Math. E and PI describe
        /// constants rather than functions, so their texts start with 'Represents' instead of
        /// 'Returns'.
        /// </summary>
        public static class Math
        {
            public static LocalString Abs()
            {
                return LocalString.Create("Returns the absolute value of a number", "Возвращает абсолютное значение числа");
            }

            public static LocalString Acos()
            {
                return LocalString.Create("Returns the angle whose cosine is the specified number", "Возвращает угол, косинус которого равен указанному числу");
            }

            public static LocalString Asin()
            {
                return LocalString.Create("Returns the angle whose sine is the specified number", "Возвращает угол, синус которого равен указанному числу");
            }

            public static LocalString Atan()
            {
                return LocalString.Create("Returns the angle whose tangent is the specified number", "Возвращает угол, тангенс которого равен указанному числу");
            }

            /// <summary>
            /// Atan2's text refers to the quotient of two numbers, while Atan's refers to a single
            /// number.
            /// </summary>
            public static LocalString Atan2()
            {
                return LocalString.Create("Returns the angle whose tangent is the quotient of two specified numbers", "Возвращает угол, тангенс которого равен отношению двух указанных чисел");
            }

            /// <summary>
            /// Ceiling describes the smallest integer not below the number. For 2.1 that is 3,
            /// while Floor below gives 2.
            /// </summary>
            public static LocalString Ceiling()
            {
                return LocalString.Create("Returns the smallest integer greater than or equal to the specified number", "Возвращает наименьшее целое число, которое больше или равно заданному числу");
            }

            public static LocalString Cos()
            {
                return LocalString.Create("Returns the cosine of the specified angle", "Возвращает косинус указанного угла");
            }

            public static LocalString E()
            {
                return LocalString.Create("Represents the natural logarithmic base, specified by the constant, e", "Представляет основание натурального логарифма, определяемое константой e");
            }

            public static LocalString Exp()
            {
                return LocalString.Create("Returns e raised to the specified power", "Возвращает e, возведенное в указанную степень");
            }

            public static LocalString Floor()
            {
                return LocalString.Create("Returns the largest integer less than or equal to the specified number", "Возвращает наибольшее целое число, которое меньше или равно указанному числу");
            }

            /// <summary>
            /// Log's text does not name a base, while Log10's text states base 10 explicitly.
            /// </summary>
            public static LocalString Log()
            {
                return LocalString.Create("Returns the logarithm of a specified number", "Возвращает логарифм указанного числа");
            }

            public static LocalString Log10()
            {
                return LocalString.Create("Returns the base 10 logarithm of a specified number", "Возвращает логарифм с основанием 10 указанного числа");
            }

            /// <summary>
            /// Max and Min both describe a choice between two numbers.
            /// </summary>
            public static LocalString Max()
            {
                return LocalString.Create("Returns the larger of two specified numbers", "Возвращает большее из двух указанных чисел");
            }

            public static LocalString Min()
            {
                return LocalString.Create("Returns the smaller of two numbers", "Возвращает меньшее из двух чисел");
            }

            public static LocalString PI()
            {
                return LocalString.Create("Represents the ratio of the circumference of a circle to its diameter, specified by the constant, π", "Представляет отношение длины окружности к ее диаметру, определяемое константой π");
            }

            public static LocalString Pow()
            {
                return LocalString.Create("Returns a specified number raised to the specified power", "Возвращает указанное число, возведенное в указанную степень");
            }

            /// <summary>
            /// Sign's text says only that it indicates the sign of a number; the values used for
            /// that are not stated here.
            /// </summary>
            public static LocalString Sign()
            {
                return LocalString.Create("Returns a value indicating the sign of a number", "Возвращает значение, определяющее знак числа");
            }

            public static LocalString Sin()
            {
                return LocalString.Create("Returns the sine of the specified angle", "Возвращает синус указанного угла");
            }

            public static LocalString Tan()
            {
                return LocalString.Create("Returns the tangent of the specified angle", "Возвращает тангенс указанного угла");
            }

            /// <summary>
            /// Truncate is described as the integral part of a number. For -2.5 that is -2, whereas
            /// Floor's largest integer not above -2.5 is -3.
            /// </summary>
            public static LocalString Truncate()
            {
                return LocalString.Create("Calculates the integral part of a number", "Вычисляет целую часть числа");
            }
        }

        /// <summary>
        /// Числовой диапазон.
        /// </summary>
        public static class NumericRange
        {
            /// <summary>
            /// Div and Mul describe deriving a new range from two given ranges by dividing or
            /// multiplying their parameters. The range texts in BaseLocalization name those
            /// parameters as min, max and step.
            /// </summary>
            public static LocalString Div()
            {
                return LocalString.Create("Creating derived by dividing the range of parameters of the two predetermined ranges", "Создание производного диапазона путем деления параметров двух заданных диапазонов");
            }

            public static LocalString Mul()
            {
                return LocalString.Create("Creating derived by multiplying the range of parameters of the two predetermined ranges", "Создание производного диапазона путем умножения параметров двух заданных диапазонов");
            }
        }

        /// <summary>
        /// Трансформатор.
        /// </summary>
        public static class Transformer
        {
            /// <summary>
            /// The transformer Div and Mul describe the same derivation as NumericRange, but
            /// applied to the parameters of two transformers.
            /// </summary>
            public static LocalString Div()
            {
                return LocalString.Create("Creating derived by dividing the transformer parameters set two transformers", "Создание производного трансформатора путем деления параметров двух заданных трансформаторов");
            }

            public static LocalString Mul()
            {
                return LocalString.Create("Creating derived by multiplying the parameters of the transformer two given transformer", "Создание производного трансформатора путем перемножения параметров двух заданных трансформаторов");
            }
        }

        /// <summary>
        /// Допуск.
        /// </summary>
        public static class Tolerance
        {
            /// <summary>
            /// Absolute and Relative describe returning the two kinds of deviation named in
            /// BaseLocalization.Tolerance.
            /// </summary>
            public static LocalString Absolute()
            {
                return LocalString.Create("Returns the absolute value of the deviation", "Возвращает абсолютное значение допустимого отклонения");
            }

            public static LocalString Relative()
            {
                return LocalString.Create("Returns the relative value of the deviation", "Возвращает относительное значение допустимого отклонения");
            }
        }

        /// <summary>
        /// Результат.
        /// </summary>
        public static class Result
        {
            /// <summary>
            /// Describes a true result when a test was not carried out.
            /// BaseLocalization.Tests.Empty labels that same state as 'Not tested'.
            /// </summary>
            public static LocalString IsEmpty()
            {
                return LocalString.Create("Returns true if the test is not carried out, otherwise false", "Возвращает истину если проверка не проведена, иначе ложь");
            }
        }
    }
}

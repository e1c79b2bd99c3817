
/*
 * Supplies bilingual error texts for value conversion, range checks, node paths, formulas,
 * functions and conditional, binary and unary expressions. Each is a static method that passes an
 * English text and then a Russian text to LocalString.Create. Several texts contain
 * composite-format placeholders such as {0}, {1} and {2}, so whoever formats them must pass
 * arguments in the order those indexes expect.
 */
namespace Ralvevel.Frameworks.Relay
{
    /// <summary>
    /// Локализация ошибок.
    /// </summary>
    public static class ErrorLocalization
    {
        public static LocalString Default()
        {
            return LocalString.Create("Error", "Ошибка");
        }

        public static LocalString Convertion()
        {
            return LocalString.Create("Сonverting value error.", "Ошибка конвертации значения.");
        }

        /// <summary>
        /// As the wording reads, {0} is the lower bound, {1} the upper bound and {2} the step. With
        /// 0, 10 and 0.5 the English reads 'The value must be between 0 to 10 with step 0.5.'
        /// </summary>
        public static LocalString NumericRange()
        {
            return LocalString.Create("The value must be between {0} to {1} with step {2}.", "Значение должно быть в диапазоне от {0} до {1} с шагом {2}.");
        }

        public static LocalString SelectedNode()
        {
            return LocalString.Create("Value of the item does not match any of the elements of the collection.", "Значение элемента не соответствует ни одному из элементов коллекции.");
        }

        /// <summary>
        /// The escaped quotes put literal double quotes around {0}, the path text, in both
        /// languages.
        /// </summary>
        public static LocalString NodePath()
        {
            return LocalString.Create("Error path structure - \"{0}\".", "Ошибка структуры пути - \"{0}\".");
        }

        public static LocalString ItemPathCycled()
        {
            return LocalString.Create("Circular reference.", "Циклическая ссылка.");
        }

        /// <summary>
        /// {0} is the link, shown in quotes. The interface name IItem is part of the text in both
        /// languages.
        /// </summary>
        public static LocalString ItemPathValueType()
        {
            return LocalString.Create("Link \"{0}\" indicates the object does not support the interface IItem.", "Ссылка \"{0}\" указывает на объект не поддерживающий интерфейс IItem.");
        }

        public static LocalString ItemValueOut()
        {
            return LocalString.Create("Calculation error values for node \"{0}\".", "Ошибка вычисления значения для узла \"{0}\".");
        }

        public static LocalString ItemFormulaEmpty()
        {
            return LocalString.Create("Expected value.", "Ожидается значение.");
        }

        public static LocalString FunctionMissing()
        {
            return LocalString.Create("Function \"{0}\" is not in the dictionary.", "Функция \"{0}\" отсутствует в словаре.");
        }

        /// <summary>
        /// {0} is the function name and {1} the count. For example, 'Pow' and 2 give 'The number of
        /// function parameters "Pow" - 2.'
        /// </summary>
        public static LocalString FunctionParametersCount()
        {
            return LocalString.Create("The number of function parameters \"{0}\" - {1}.", "Количество параметров функции \"{0}\" - {1}.");
        }

        /// <summary>
        /// {1} appears before {0} in the text, but arguments are still passed with the function
        /// name first and the parameter number second. For example, 'Pow' and 2 read as 'Incorrect
        /// value №2 of "Pow".'
        /// </summary>
        public static LocalString FunctionParameterType()
        {
            return LocalString.Create("Incorrect value №{1} of \"{0}\".", "Некорректное значение параметра №{1} функции \"{0}\".");
        }

        public static LocalString FormulaExpectedData()
        {
            return LocalString.Create("In this position expected value.", "В данной позиции ожидается значение.");
        }

        public static LocalString FormulaExpectedEnd()
        {
            return LocalString.Create("Expected end of operation.", "Ожидается окончание выражения.");
        }

        public static LocalString FormulaExpectedOperator()
        {
            return LocalString.Create("This position is expected to operator.", "В данной позиции ожидается оператор.");
        }

        /// <summary>
        /// Close and open parenthesis errors are separate texts, so the message states which side
        /// is unmatched.
        /// </summary>
        public static LocalString GroupExpressionUnpairedClose()
        {
            return LocalString.Create("Unmatched closing parenthesis.", "Непарная закрывающая скобка.");
        }

        public static LocalString GroupExpressionUnpairedOpen()
        {
            return LocalString.Create("Unmatched opening parenthesis.", "Непарная открывающая скобка.");
        }

        /// <summary>
        /// {0}, {1} and {2} follow the if-then-else wording: the condition first, then the value
        /// when true, then the value otherwise.
        /// </summary>
        public static LocalString IfExpressionEvaluation()
        {
            return LocalString.Create("Unable to evaluate operation \"If {0} then {1} else {2}\".", "Невозможно вычислить выражение \"Если {0} то {1} иначе {2}\".");
        }

        public static LocalString IfExpressionConditionEvaluation()
        {
            return LocalString.Create("Unable to evaluate the expression \" if {condition} is {as} else {and} \".", "Невозможно вычислить выражение \"Если {условие} то {a} иначе {b}\".");
        }

        /// <summary>
        /// Close reports a ':' without a matching '?', and Open below reports a '?' without a
        /// matching ':'.
        /// </summary>
        public static LocalString IfExpressionUnpairedClose()
        {
            return LocalString.Create("Unpaired symbol \":\" in a conditional operation.", "Непарный символ \":\" в условном выражении.");
        }

        public static LocalString IfExpressionUnpairedOpen()
        {
            return LocalString.Create("Unpaired symbol \"?\" in a conditional operation.", "Непарный символ \"?\" в условном выражении.");
        }

        /// <summary>
        /// {0} is the operator, and {1} and {2} are the two operand values.
        /// </summary>
        public static LocalString BinaryExpressionEvaluation()
        {
            return LocalString.Create("Unable to perform the operation \"{0}\" for the values {1} and {2}.", "Невозможно выполнить операцию \"{0}\" для значений {1} и {2}.");
        }

        /// <summary>
        /// {0} is the operator and {1} the single operand value.
        /// </summary>
        public static LocalString UnaryExpressionEvaluation()
        {
            return LocalString.Create("Unable to perform the operation \"{0}\" for the value {1}.", "Невозможно выполнить операцию \"{0}\" для значения {1}.");
        }
    }
}

using Ralvevel.Frameworks.Relay.Globalization;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using System;
using System.Collections.Generic;


namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Markup
{
    /// <summary>
    /// Реализует структуру для разметки визуального отображения элемента текущего типа.
    /// </summary>
    public class UnitableMarkupBinder
    {
        /// <summary>
        /// Создает пустую разметку.
        /// </summary>
        public static UnitableMarkupBinder Empty()
        {
            // An empty marker and data type, and the default binder that returns the text
            // unchanged.
            return new UnitableMarkupBinder(null, null, new Dictionary<string, LocalStringData>());
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="UnitableMarkupBinder"/> с маркером, замещающих подходящий тип данных и коллекцией локальных строк для последующей назначения привязки.
        /// </summary>
        /// <param name="dataType">Подходящий тип данных, при котором требуется назначить привязку.</param>
        /// <param name="evaluator">Обрабатываемый функцией маркер, определяющий коллекцию локальных строк.</param>
        /// <param name="dictionary">Коллекция локальных строк, обрабатываемых функцией.</param>
        public UnitableMarkupBinder(Type dataType, Func<Node, object, string, string> evaluator, Dictionary<string, LocalStringData> dictionary)
        {
            DataType = dataType;
            // A null evaluator falls back to the pass-through binder, so Bind is never null.
            Bind = evaluator ?? DefaultBinder;
            Dictionary = dictionary ?? new Dictionary<string, LocalStringData>();
        }

        #region Свойства

        /// <summary>
        /// Получает работающий по умолчанию тип, для которого необходимо назначать привязку.
        /// </summary>
        public Type DataType { get; private set; }

        /// <summary>
        /// Обрабатывает маркер, определяющий коллекцию локальных строк.
        /// </summary>
        public Func<Node, object, string, string> Bind { get; private set; }

        /// <summary>
        /// Получает коллекцию локальных строк, обрабатываемых функцией.
        /// </summary>
        public Dictionary<string, LocalStringData> Dictionary { get; private set; }

        #endregion

        /// <summary>
        /// Обрабатывает стандартную привязку для разметки операций.
        /// </summary>
        /// <param name="context">Контекст операции.</param>
        /// <param name="param">Обрабатываемый контекст.</param>
        /// <param name="rtf">Обрабатываемый рич-текст.</param>
        private static string DefaultBinder(Node context, object param, string rtf)
        {
            // Ignores the context and the parameter and returns the text as given.
            return rtf;
        }
    }
}

using System;

namespace Ralvevel.Frameworks.Relay.Structure.Nodable
{
    /// <summary>
    /// Предоставляет методы для работы с идинтификаторами узлов.
    /// </summary>
    public struct NodeIdentifer
    {
        public readonly String Value;
        /// <summary>
        /// Rejects any value that NodeHelper does not accept, so a constructed identifier always
        /// holds a valid value. The default struct value still has a null Value.
        /// </summary>
        public NodeIdentifer(String value)
        {
            if (!NodeHelper.IsValidIdentifer(value))
                throw new FormatException("Некорректный идентификатор");
            Value = value;
        }
    }
}

using System.Collections.Generic;

namespace VectorControl
{
    /// <summary>
    /// Данные для работы своей программы.
    /// </summary>
    public class Data
    {
        /// <summary>
        /// Not initialised here; stays null until a caller assigns a list.
        /// </summary>
        public List<string> Parameters;
    }
}

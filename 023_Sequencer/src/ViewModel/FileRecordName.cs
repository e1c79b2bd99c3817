using RetBase.Log;
using Sequencer.Model;

namespace Sequencer.ViewModel
{
    /// <summary>
    /// Имя записи и индекасы для поиска.
    /// </summary>
    public class FileRecordName
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public FileRecordName()
        {
            // The parameterless constructor builds the placeholder entry "--" with -1 indices.
            // These are the same -1 values that ComtradeAnalogRecordVM stores in the model for "no
            // record".
            FileIndex = -1;
            RecordIndex = -1;
            Name = "--";
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="flIdx">Индекс файла.</param>
        /// <param name="recIdx">Индекс записи в файле.</param>
        /// <param name="name">Имя записи.</param>
        public FileRecordName(int flIdx, int recIdx, string name)
        {
            FileIndex = flIdx;
            RecordIndex = recIdx;
            Name = name;
        }

        /// <summary>
        /// Индекс файла в файлах.
        /// </summary>
        public int FileIndex { get; set; }

        /// <summary>
        /// Индекс записи в файле.
        /// </summary>
        public int RecordIndex { get; set; }

        /// <summary>
        /// Имя записи.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Вывести все параметры.
        /// </summary>
        /// <returns>Строка с параметрами.</returns>
        public override string ToString()
        {
            return string.Format("FileIndex={0}, RecordIndex={1}, Name='{2}'", FileIndex, RecordIndex, Name);
        }
    }
}

using System.Collections;

namespace RetBase.NotifyPropertyChanged
{
    /// <summary>
    /// Коллекция, добавляющая и удаляющая набор элементов одним изменением
    /// </summary>
    public interface IAddRemoveRange
    {
        void AddRange(IEnumerable collection);

        void RemoveRange(IEnumerable collection);
    }
}

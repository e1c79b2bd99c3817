using System;
using System.Collections.Generic;

namespace RetBase.Tools.Extensions
{
    /// <summary>
    /// Общие методы-расширения
    /// </summary>
    public static class ObjectExtensions
    {
        /// <summary>
        /// Выполняет действие над объектом и возвращает тот же объект (для цепочек вызовов)
        /// </summary>
        public static T With<T>(this T obj, Action<T> action)
        {
            if (obj != null && action != null)
                action(obj);
            return obj;
        }

        /// <summary>
        /// Добавляет элементы в конец списка
        /// </summary>
        public static void AddRange<T>(this IList<T> list, IEnumerable<T> items)
        {
            if (items == null)
                return;
            foreach (T item in items)
                list.Add(item);
        }
    }
}

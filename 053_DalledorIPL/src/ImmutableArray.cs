using System;
using System.Threading;

namespace Dalledor.IPL
{
    /// <summary>
    ///     Содержит набор инструментов для создания и модификации неизменяемых массивов.
    /// </summary>
    internal static class ImmutableArray
    {
        /// <summary>
        ///     Потокобезопасно добавляет элемент в конец массива.
        /// </summary>
        /// <param name="existing">Ссылка на изменяемый массив.</param>
        /// <param name="item">Объект, который необходимо добавить в конец массива.</param>
        public static void Add<T>(ref T[] existing, T item)
        {
            T[] oldItems;
            T[] newItems;
            // Each attempt builds a new array from a snapshot; if another thread swapped the array
            // meanwhile, the exchange fails and the attempt repeats.
            do
            {
                oldItems = existing;
                newItems = Add(oldItems, item);
            } while (Interlocked.CompareExchange(ref existing, newItems, oldItems) != oldItems);
        }
        /// <summary>
        ///     Потокобезопасно удаляет объект из массива.
        /// </summary>
        /// <typeparam name="T">Тип ссылки массива.</typeparam>
        /// <param name="existing">Ссылка на изменяемый массив.</param>
        /// <param name="item">Объект, который следует удалить из массива.</param>
        /// <returns>Если объект был найден, то вернет true. В противном случае — false.</returns>
        public static bool Remove<T>(ref T[] existing, T item)
        {
            // After the last item is removed the field holds null, not an empty array.
            T[] oldItems;
            T[] newItems;
            do
            {
                oldItems = existing;
                newItems = Remove(oldItems, item);
                // The item was not found, so nothing is written and false is returned.
                if (newItems == oldItems)
                    return false;
            } while (Interlocked.CompareExchange(ref existing, newItems, oldItems) != oldItems);
            return true;
        }
        /// <summary>
        ///     Добавляет элемент в конец массива.
        /// </summary>
        /// <typeparam name="T">Тип элементов массива.</typeparam>
        /// <param name="existing">Исходный массив.</param>
        /// <param name="item">Элемент, который следует добавить в конец массива.</param>
        /// <returns>
        ///     Новый массив с добавленным элементом в конце массива.
        /// </returns>
        public static T[] Add<T>(T[] existing, T item)
        {
            // Null and empty both give a one-element array; the input array is never changed.
            if (existing == null || existing.Length == 0)
                return new[] { item };

            T[] newItems = new T[existing.Length + 1];
            Array.Copy(existing, 0, newItems, 0, existing.Length);
            newItems[newItems.Length - 1] = item;
            return newItems;
        }
        /// <summary>
        ///     Удаляет объект из массива.
        /// </summary>
        /// <typeparam name="T">Тип ссылки массива.</typeparam>
        /// <param name="existing">Исходный массив.</param>
        /// <param name="item">Объект, который следует удалить из массива.</param>
        /// <returns>
        ///     Возвращает исходный массив (ссылочно), если объект для удаления не был найден в массиве.
        ///     Возвращает null если в массиве был лишь 1 элемент.
        ///     Возвращает новый массив, если объект был найден и в массиве более одного элемента.
        /// </returns>
        public static T[] Remove<T>(T[] existing, T item)
        {
            // Returning the same reference lets the ref overload see that nothing changed.
            if (existing == null || existing.Length == 0)
                return existing;

            // Only the first matching item is removed. Example: [a, b, c] without b copies [a]
            // then [c] into [a, c].
            int index = Array.IndexOf(existing, item);
            if (index < 0)
                return existing;

            if (existing.Length == 1)
                return null;

            T[] newItems = new T[existing.Length - 1];

            if (index > 0)
                Array.Copy(existing, 0, newItems, 0, index);
            if (index < existing.Length - 1)
                Array.Copy(existing, index + 1, newItems, index, existing.Length - index - 1);

            return newItems;
        }
    }
}

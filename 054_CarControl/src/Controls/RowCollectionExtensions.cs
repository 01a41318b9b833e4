/*
 * Helpers over the row collections. Conversions and copies produce a new BaseUnsafeRowCollection,
 * bulk add and remove reject null items, and simple queries on the non-generic IRowCollection loop
 * by position instead of enumerating. The copying helpers leave the source unchanged, while
 * AddRange, RemoveRange and RemoveAll change the given collection through its own Add and Remove,
 * one call per item.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace CarControl.Controls
{
    /// <summary>
    /// Предоставляет методы расширения для базовых коллекций
    /// </summary>
    public static class RowCollectionExtensions
    {
        public static BaseRowCollection<T> ToBaseRowCollection<T>(this IEnumerable<T> source)
            where T : IRowController
        {
            var collection = new BaseUnsafeRowCollection<T>();

            // Throws ArgumentNullException at the first null element of source.
            collection.AddRange(source);

            return collection;
        }
        public static BaseRowCollection<T> Insert<T>(this BaseRowCollection<T> rows, int index, IEnumerable<T> insertList)
            where T : IRowController
        {
            var result = new BaseUnsafeRowCollection<T>();

            // The extra items go after the row at index, not before it. Example: rows a, b, c with
            // index 1 and list x, y give a, b, x, y, c. An index outside 0..Count-1 inserts
            // nothing, and empty rows give an empty result.
            for (int i = 0; i < rows.Count; i++)
            {
                result.Add(rows[i]);

                if (i == index)
                {
                    result.AddRange(insertList);
                }
            }

            return result;
        }
        public static BaseRowCollection<T> Insert<T>(this BaseRowCollection<T> rows, int index, T insertItem)
            where T : IRowController
        {
            var result = new BaseUnsafeRowCollection<T>();

            for (int i = 0; i < rows.Count; i++)
            {
                result.Add(rows[i]);

                if (i == index)
                {
                    // Same placement as the list overload: index 0 on a, b gives a, insertItem, b.
                    // A null insertItem is dropped by Add's null check.
                    result.Add(insertItem);
                }
            }

            return result;
        }
        public static IOrderedEnumerable<T> Sort<T, TKey>(this BaseRowCollection<T> rows, Func<T, TKey> predicate, Boolean asc = true)
            where T : IRowController
        {
            // Returns a lazy ordered sequence; the collection itself is not reordered, and the key
            // selector runs only when the result is enumerated.
            return (asc) ? rows.OrderBy(predicate) : rows.OrderByDescending(predicate);
        }

        public static Int32 IndexOf(this IRowCollection rows, IRowController item)
        {
            for(Int32 i=0; i<rows.Count; i++)
            {
                // Matches by reference, not Equals, so an equal but distinct controller gives -1.
                if(ReferenceEquals(item, rows[i]))
                {
                    return i;
                }
            }

            return -1;
        }
        public static IEnumerable<TResult> Select<TResult>(this IRowCollection rows, Func<IRowController, TResult> predicate)
        {
            // Results are built eagerly into a list sized to Count, unlike LINQ's deferred Select.
            var list = new List<TResult>(rows.Count);

            for(Int32 i=0; i<rows.Count; i++)
            {
                var item = rows[i];

                list.Add(predicate(item));
            }

            return list;
        }
        public static IRowController FirstOrDefault(this IRowCollection rows, Func<IRowController, Boolean> predicate)
        {
            for (Int32 i = 0; i < rows.Count; i++)
            {
                var item = rows[i];

                if(predicate(item))
                {
                    return item;
                }
            }

            // Returns null when nothing matches or the collection is empty.
            return null;
        }
        public static Boolean Any(this IRowCollection rows, Func<IRowController, Boolean> predicate)
        {
            for (Int32 i = 0; i < rows.Count; i++)
            {
                if (predicate(rows[i]))
                {
                    return true;
                }
            }

            return false;
        }
        public static Int32 Count(this IRowCollection rows, Func<IRowController, Boolean> predicate)
        {
            int count = 0;

            for (Int32 i = 0; i < rows.Count; i++)
            {
                var item = rows[i];

                if (predicate(item))
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Выполняет конвертацию в специализированную коллекцию
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static IRowCollection<T> ToRowCollection<T>(this IEnumerable<T> source)
            where T : IRowController
        {
            var collection = new BaseUnsafeRowCollection<T>();

            collection.AddRange(source);

            return collection;
        }

        /// <summary>
        /// Выполняет добавление элементов в базовую коллекцию
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="rows"></param>
        /// <param name="items"></param>
        public static void AddRange<T>(this IRowCollection<T> rows, IEnumerable<T> items)
            where T : IRowController
        {
            foreach (var item in items)
            {
                if (item is null)
                {
                    // Items before the null one have already been added and stay in the
                    // collection.
                    throw new ArgumentNullException("One of the elements is null");
                }

                rows.Add(item);
            }
        }

        /// <summary>
        /// Выполняет удаление элементов в базовую коллекцию
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="rows"></param>
        /// <param name="items"></param>
        public static void RemoveRange<T>(this IRowCollection<T> rows, IEnumerable<T> items)
            where T : IRowController
        {
            foreach (var item in items)
            {
                if (item is null)
                {
                    throw new ArgumentNullException("One of the elements is null");
                }

                // Each item goes through the collection's Remove(T), so its Removed event fires
                // once per item.
                rows.Remove(item);
            }
        }

        /// <summary>
        /// Выполняет удаление элементов в базовой коллекции
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="rows"></param>
        /// <param name="predicate"></param>
        public static void RemoveAll<T>(this IRowCollection<T> rows, Func<T, bool> predicate)
            where T : IRowController
        {
            Int32 i = 0;

            while (i < rows.Count)
            {
                if (predicate(rows[i]))
                {
                    rows.Remove(rows[i]);
                }
                else
                {
                    // The index advances only when nothing was removed, because a removal shifts
                    // the next item into position i. Example: for a, b, c where a and b match,
                    // both are removed at i = 0, and c is then checked at i = 0.
                    i++;
                }
            }
        }

        /// <summary>
        /// Выполняет фильтрацию записей
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="rows"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public static IEnumerable<T> Filtration<T>(this IRowCollection<T> rows, IFilter<T> filter) where T : IRowController
        {
            var collection = new List<T>();

            for (Int32 i = 0; i < rows.Count; i++)
            {
                var item = rows[i];

                // Null entries are skipped and never passed to the filter; the result is a new
                // list that later collection changes do not affect.
                if (item != null && filter.Predicate(item))
                {
                    collection.Add(item);
                }
            }

            return collection;
        }
    }
}

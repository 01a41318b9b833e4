/*
 * Reads a named child storage as a sequence, converting each of its children with a
 * caller-supplied function and dropping null results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalledor.Storage;

namespace CarControl
{
    public static class ObjectStorageReaderExtensions
    {
        public static IEnumerable<T> ReadCollection<T>(this IObjectStorageReader reader, string name, Func<IObjectStorageReader, T> read)
        {
            var collectionStorage = reader.TryGetChildStorage(name);
            // A missing child storage gives null, distinct from an empty sequence;
            // TryReadCollection substitutes its default only in this case.
            if (collectionStorage == null)
            {
                return null;
            }

            // The sequence is lazy, so read runs again each time the result is enumerated.
            return collectionStorage.GetChildStorages().Select(r => read(r)).Where(l => l != null);
        }

        public static IEnumerable<T> TryReadCollection<T>(this IObjectStorageReader reader, string name, Func<IObjectStorageReader, T> read, IEnumerable<T> defaultValue) 
        {
            return reader.ReadCollection(name, read) ?? defaultValue;
        }
    }
}

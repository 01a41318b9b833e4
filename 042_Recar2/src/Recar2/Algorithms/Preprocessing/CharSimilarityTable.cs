/*
 * Holds similarity scores between pairs of characters, used when plate numbers are compared
 * character by character. CharSimilarityKey is the dictionary key for an ordered pair. The table
 * is filled from object storage, either through Load or from an XML manifest resource through
 * LoadFromAssemblyResource. When a pair is absent or no dictionary was loaded, the indexer falls
 * back to 1 for equal characters and 0 for different ones. Save writes the same element and
 * attribute names that Load reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

using Dalledor;
using Dalledor.Storage;
using Dalledor.Verify;

namespace Recar2.Algorithms.Preprocessing
{
    /// <summary>
    /// Pair order matters: (a, b) and (b, a) are different keys, so a symmetric score must be
    /// stored both ways.
    /// </summary>
    internal struct CharSimilarityKey : IEquatable<CharSimilarityKey>
    {
        public static IEqualityComparer<CharSimilarityKey> EqualityComparer { get; } = new KeyComparer();


        public CharSimilarityKey(char char1, char char2)
        {
            Char1 = char1;
            Char2 = char2;
        }


        public char Char1 { get; }


        public char Char2 { get; }


        public static bool operator ==(CharSimilarityKey left, CharSimilarityKey right)
        {
            return left.Char1 == right.Char1 && left.Char2 == right.Char2;
        }


        public static bool operator !=(CharSimilarityKey left, CharSimilarityKey right)
        {
            return left.Char1 != right.Char1 || left.Char2 != right.Char2;
        }


        public override int GetHashCode()
        {
            // Each char is 16 bits, so shifting the first into the upper half gives a distinct
            // hash for every pair.
            return (Char1 << 16) | Char2;
        }


        public override bool Equals(object obj)
        {
            return obj is CharSimilarityKey key && key == this;
        }


        public bool Equals(CharSimilarityKey other)
        {
            return this == other;
        }


        public override string ToString()
        {
            return $"({Char1}, {Char2})";
        }


        private sealed class KeyComparer : IEqualityComparer<CharSimilarityKey>
        {
            public bool Equals(CharSimilarityKey x, CharSimilarityKey y)
                => x == y;


            public int GetHashCode(CharSimilarityKey obj)
                => obj.GetHashCode();
        }
    }


    internal sealed class CharSimilarityTable : ICharSimilarityTable
    {
        private const string DictionaryStorageName = "Dictionary";

        [CanBeNull]
        private Dictionary<CharSimilarityKey, double> Dictionary { get; set; }


        public static CharSimilarityTable LoadFromAssemblyResource(Assembly assembly, string resourceName)
        {
            // A missing resource, or one without a CharSimilarityTable element, yields null
            // instead of an exception.
            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            {
                if (stream is null)
                {
                    return null;
                }

                return XmlDataFormat.DeserializeFrom(stream, reader =>
                {
                    IObjectStorageReader storageReader = reader.TryGetChildStorage("CharSimilarityTable");

                    if (storageReader != null)
                    {
                        CharSimilarityTable rules = new CharSimilarityTable();
                        rules.Load(storageReader);
                        return rules;
                    }

                    return null;
                });
            }
        }


        public double this[char char1, char char2]
        {
            get
            {
                // Example: with no stored entry, ['A','A'] is 1 and ['A','B'] is 0, while a stored
                // ('A','B') value is returned as it is.
                return Dictionary != null && Dictionary.TryGetValue(new CharSimilarityKey(char1, char2), out double sim)
                    ? sim
                    : char1 == char2 ? 1 : 0;
            }
        }


        public void Save(IObjectStorageWriter writer)
        {
            Argument.IsNotNull(writer, nameof(writer));

            if (Dictionary != null)
            {
                // Nothing is written when no dictionary was loaded, and Load then reads that back
                // as a null dictionary.
                writer.WriteCollection($"{DictionaryStorageName}", "Similarity", Dictionary,
                    (w, kvp) =>
                    {
                        w.WriteAttribute("Char1", kvp.Key.Char1);
                        w.WriteAttribute("Char2", kvp.Key.Char2);
                        w.WriteAttribute("Value", kvp.Value);
                    });
            }
        }


        public void Load(IObjectStorageReader reader)
        {
            Argument.IsNotNull(reader, nameof(reader));

            IObjectStorageReader storage = reader.TryGetChildStorage(DictionaryStorageName);
            if (storage != null)
            {
                Dictionary = new Dictionary<CharSimilarityKey, double>(CharSimilarityKey.EqualityComparer);
                foreach (IObjectStorageReader simStorage in storage.GetChildStorages())
                {
                    // Dictionary.Add throws if the stored data repeats a character pair.
                    Dictionary.Add(
                        new CharSimilarityKey(simStorage.ReadAttribute<char>("Char1"), simStorage.ReadAttribute<char>("Char2")),
                        simStorage.ReadAttribute<double>("Value"));
                }
            }
            else
            {
                // Absent storage clears any earlier table, so a reloaded instance goes back to the
                // equal-or-not fallback.
                Dictionary = null;
            }
        }
    }
}

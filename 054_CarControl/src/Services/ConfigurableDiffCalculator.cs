/*
 * Measures how far apart two equal-length plate strings are by summing a distance for each
 * position where the characters differ. Per-pair distances come from a dictionary whose key treats
 * the pair as unordered. Pairs that are not configured use the default distance of 1.5. Distances
 * are set through the indexer and read by CalculateDiff.
 */
using System.Collections.Generic;
using Dalledor;
using CarControl.DataStorage;

namespace CarControl.Services
{
    public sealed class ConfigurableDiffCalculator : INumberDiffCalculator
    {
        /// <summary>
        /// Unordered character pair: (a, b) and (b, a) are equal keys.
        /// </summary>
        private struct Key : System.IEquatable<Key>
        {
            private readonly char _c1, _c2;

            public Key(char c1, char c2)
            {
                _c1 = c1;
                _c2 = c2;
            }

            public override int GetHashCode()
            {
                // XOR does not depend on order, so swapped pairs hash alike, which the symmetric
                // Equals requires.
                return _c1.GetHashCode() ^ _c2.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                if (!(obj is Key))
                {
                    return false;
                }

                var other = (Key)obj;
                return Equals(other);
            }

            public bool Equals(Key other)
            {
                // Matches the pair in either order, so setting this['0', 'O'] also answers
                // this['O', '0'].
                return other._c1 == _c1 && other._c2 == _c2 || other._c2 == _c1 && other._c1 == _c2;
            }
        }

        private sealed class KeyComparer : IEqualityComparer<Key>
        {
            public bool Equals(Key x, Key y)
            {
                return x.Equals(y);
            }

            public int GetHashCode(Key obj)
            {
                return obj.GetHashCode();
            }
        }

        private readonly Dictionary<Key, double> _distances;
        private double _defaultDistance;

        public ConfigurableDiffCalculator()
        {
            _distances = new Dictionary<Key, double>(new KeyComparer());

            _defaultDistance = 1.5;
        }

        public double this[char c1, char c2]
        {
            get { return GetDistance(c1, c2); }
            set
            {
                Verify.Argument.IsNotNegative(value, nameof(value));
                // Overwrites any distance set earlier for the same pair, in either order.
                _distances[new Key(c1, c2)] = value;
            }
        }

        public double DefaultDistance
        {
            get { return _defaultDistance; }
            set
            {
                Verify.Argument.IsNotNegative(value, nameof(value));
                _defaultDistance = value;
            }
        }

        private double GetDistance(char c1, char c2)
        {
            double result;
            if (!_distances.TryGetValue(new Key(c1, c2), out result))
            {
                result = _defaultDistance;
            }

            return result;
        }

        public double CalculateDiff([NotNull] string number1, [NotNull] string number2)
        {
            // Identical strings, including two nulls, give 0 before their lengths are compared.
            if (number1 == number2)
            {
                return 0d;
            }
            if (number1.Length != number2.Length)
            {
                // Strings of different lengths are treated as maximally far apart.
                return double.MaxValue;
            }

            // Example with no configured pairs: "A123BC" against "A128BC" differs only at index 3,
            // which gives the default 1.5; after this['3', '8'] = 0.5 the result is 0.5.
            double distance = 0;
            for (int i = 0; i < number1.Length; i++)
            {
                if (number1[i] != number2[i])
                {
                    distance += GetDistance(number1[i], number2[i]);
                }
            }

            return distance;
        }
    }
}

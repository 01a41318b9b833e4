using System;
using System.Collections.Generic;
using System.Globalization;

namespace Dalledor.Http.Content
{
    /// <summary>
    /// One entry of a header list with quality values, such as "gzip;q=0.8" of Accept-Encoding.
    /// An entry without q has the quality 1.
    /// </summary>
    public struct QValue
    {
        public QValue(string value, double q)
        {
            Value = value;
            Q = q;
        }

        public string Value { get; }

        public double Q { get; }

        /// <summary>
        /// Parses a comma separated list in header order. Parameters other than q are dropped
        /// from the value; a q that is not a number counts as 0.
        /// </summary>
        public static IEnumerable<QValue> Parse(string header)
        {
            if (string.IsNullOrWhiteSpace(header))
                yield break;

            foreach (var entry in header.Split(','))
            {
                var parts = entry.Split(';');
                var value = parts[0].Trim();
                if (value.Length == 0)
                    continue;

                var q = 1.0;
                for (var i = 1; i < parts.Length; i++)
                {
                    var parameter = parts[i].Trim();
                    if (parameter.StartsWith("q=", StringComparison.OrdinalIgnoreCase))
                    {
                        if (!double.TryParse(parameter.Substring(2), NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out q))
                            q = 0.0;
                    }
                }

                yield return new QValue(value, System.Math.Min(System.Math.Max(q, 0.0), 1.0));
            }
        }

        public static explicit operator string(QValue value) => value.Value;

        public override string ToString() => Value;
    }
}

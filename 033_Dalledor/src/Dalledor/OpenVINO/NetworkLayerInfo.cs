/*
 * Wraps one layer element of a network's XML description and exposes its identity, precision, port
 * shapes and typed values from its data child element. The constructor reads the id, name, type
 * and precision attributes once, while Inputs, Outputs and the TryGetDataValue overloads query the
 * kept element on each call. The four public TryGetDataValue overloads route into two generic
 * cores, one for a single number and one for a comma-separated list, both parsing with the
 * invariant culture so the decimal separator is always '.'.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Dalledor.OpenVINO.Native;

namespace Dalledor.OpenVINO
{
    public sealed class NetworkLayerInfo
    {
        private static readonly char[] ArraySeparators = new char[] { ',' };

        private readonly XElement _element;

        internal NetworkLayerInfo(XElement element)
        {
            _element = element;
            Id = (int)element.Attribute("id");
            Name = (string)element.Attribute("name");
            Type = (string)element.Attribute("type");

            // A missing precision attribute, or a name that is not a member of the native
            // precision_e enumeration, yields Precision.Unspecified; a parsed value is cast to the
            // managed Precision enumeration by its numeric value.
            string precisionString = (string)element.Attribute("precision");
            Precision = precisionString != null && Enum.TryParse(precisionString, out precision_e precision)
                ? (Precision)precision : Precision.Unspecified;
        }

        public int Id { get; }
        public string Name { get; }
        public string Type { get; }
        public Precision Precision { get; }

        /// <summary>
        /// A layer with no input or output element gets an empty sequence. Ports are built lazily,
        /// so each enumeration creates new NetworkLayerPortInfo objects.
        /// </summary>
        private static IEnumerable<NetworkLayerPortInfo> GetPorts(XElement element)
        {
            return element == null
                ? Enumerable.Empty<NetworkLayerPortInfo>()
                : element.Elements("port").Select(p => new NetworkLayerPortInfo(p));
        }

        public IEnumerable<NetworkLayerPortInfo> Inputs => GetPorts(_element.Element("input"));
        public IEnumerable<NetworkLayerPortInfo> Outputs => GetPorts(_element.Element("output"));

        private bool TryGetDataValueCore<T>(string name, TryParseDelegate<T> parse, NumberStyles numberStyles, out T value)
        {
            XAttribute dataAttribute = _element.Element("data")?.Attribute(name);
            if (dataAttribute != null && parse((string)dataAttribute, numberStyles, NumberFormatInfo.InvariantInfo, out value))
                return true;
            value = default(T);
            return false;
        }

        /// <summary>
        /// Parses every comma-separated token: "10, 13,16" yields [10, 13, 16] because the Integer
        /// and Float styles allow surrounding spaces. One bad token discards the whole array and
        /// returns false with null. An empty attribute splits into a single empty token, so it also
        /// fails.
        /// </summary>
        private bool TryGetDataValueCore<T>(string name, TryParseDelegate<T> parse, NumberStyles numberStyles, out T[] value)
        {
            XAttribute dataAttribute = _element.Element("data")?.Attribute(name);
            if (dataAttribute != null)
            {
                string[] tokens = ((string)dataAttribute).Split(ArraySeparators);
                value = new T[tokens.Length];
                for (int i = 0; i < tokens.Length; i++)
                {
                    if (!parse(tokens[i], numberStyles, NumberFormatInfo.InvariantInfo, out value[i]))
                    {
                        value = null;
                        return false;
                    }
                }
                return true;
            }
            value = null;
            return false;
        }

        public bool TryGetDataValue(string name, out int value) =>
            TryGetDataValueCore(name, int.TryParse, NumberStyles.Integer, out value);

        public bool TryGetDataValue(string name, out int[] value) =>
            TryGetDataValueCore(name, int.TryParse, NumberStyles.Integer, out value);

        public bool TryGetDataValue(string name, out float value) =>
            TryGetDataValueCore(name, float.TryParse, NumberStyles.Float, out value);

        public bool TryGetDataValue(string name, out float[] value) =>
            TryGetDataValueCore(name, float.TryParse, NumberStyles.Float, out value);

        public override string ToString() => Name;

        /// <summary>
        /// Matches the int.TryParse and float.TryParse overloads that take styles and a format
        /// provider, so those method groups can be passed directly.
        /// </summary>
        private delegate bool TryParseDelegate<T>(string @string, NumberStyles numberStyles, IFormatProvider formatProvider, out T value);
    }
}

/*
 * Records the type and stream position of each serialized value so a binary configuration can be
 * read back. Built-in types use fixed negative ids from two mirrored static tables. Any other type
 * gets a positive id on first registration and is written with its assembly-qualified name.
 * Writing registers headers and then calls SaveMap. Reading calls LoadMap, then hands headers out
 * one by one through GetHeader, so the read order must match the registration order.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

namespace Dalledor.Systems.Config
{
    internal sealed class MapConfiguration
    {
        /// <summary>
        /// Cursor into _headers for GetHeader, and it only moves forward.
        /// </summary>
        private Int32 _index;
        private readonly List<StreamHeader> _headers;
        /// <summary>
        /// Positive ids for types missing from SaveData, assigned in the order the types were first
        /// registered.
        /// </summary>
        private readonly Dictionary<Type, Int32> _saveData;

        /// <summary>
        /// Maps each id back to its built-in type, and must stay the exact inverse of SaveData or
        /// written ids will not read back as the same types.
        /// </summary>
        private static readonly Dictionary<Int32, Type> LoadData = new Dictionary<int, Type>
        {
            { -10, typeof(Section) },
            { -11, typeof(Parameter) },
            { -12, typeof(PropertyBag) },
            { -30, typeof(Array) },
            { -31, typeof(Version) },
            { -32, typeof(Enum) },
            { -33, typeof(TimeSpan) },
            { -34, typeof(DateTime) },
            { -35, typeof(DateTimeOffset) },
            { -36, typeof(Guid) },
            { -40, typeof(String) },
            { -41, typeof(Char) },
            { -42, typeof(Boolean) },
            { -43, typeof(Byte) },
            { -44, typeof(SByte) },
            { -45, typeof(Int16) },
            { -46, typeof(int) },
            { -47, typeof(Int64) },
            { -48, typeof(UInt16) },
            { -49, typeof(UInt32) },
            { -50, typeof(UInt64) },
            { -51, typeof(Decimal) },
            { -52, typeof(Single) },
            { -53, typeof(Double) },
            { -60, typeof(System.Drawing.Font) },
            { -61, typeof(System.Drawing.Color) },
            { -62, typeof(System.Drawing.Point) },
            { -63, typeof(System.Drawing.PointF) },
            { -64, typeof(System.Drawing.Size) },
            { -65, typeof(System.Drawing.SizeF) },
            { -66, typeof(System.Drawing.Rectangle) },
            { -67, typeof(System.Drawing.RectangleF) },
        }; 

        private static readonly Dictionary<Type, Int32> SaveData = new Dictionary<Type, int>
        {
            { typeof(Section), -10 },
            { typeof(Parameter), -11 },
            { typeof(PropertyBag), -12 },
            { typeof(Array), -30 },
            { typeof(Version), -31 },
            { typeof(Enum), -32 },
            { typeof(TimeSpan), -33 },
            { typeof(DateTime), -34 },
            { typeof(DateTimeOffset), -35 },
            { typeof(Guid), -36 },
            { typeof(String), -40 },
            { typeof(Char), -41 },
            { typeof(Boolean), -42 },
            { typeof(Byte), -43 },
            { typeof(SByte), -44 },
            { typeof(Int16), -45 },
            { typeof(int), -46 },
            { typeof(Int64), -47 },
            { typeof(UInt16), -48 },
            { typeof(UInt32), -49 },
            { typeof(UInt64), -50 },
            { typeof(Decimal), -51 },
            { typeof(Single), -52 },
            { typeof(Double), -53 },
            { typeof(System.Drawing.Font), -60 },
            { typeof(System.Drawing.Color), -61 },
            { typeof(System.Drawing.Point), -62 },
            { typeof(System.Drawing.PointF), -63 },
            { typeof(System.Drawing.Size), -64 },
            { typeof(System.Drawing.SizeF), -65 },
            { typeof(System.Drawing.Rectangle), -66 },
            { typeof(System.Drawing.RectangleF), -67 },
        };

        public MapConfiguration()
        {
            _index = 0;
            _headers = new List<StreamHeader>();
            _saveData = new Dictionary<Type, Int32>();
        }

        public StreamHeader GetHeader()
        {
            // Post-increment returns headers in list order, and a call past the last header throws
            // ArgumentOutOfRangeException.
            return _headers[_index++];
        }

        public void RegistreHeader(StreamHeader header)
        {
            // Every header is kept even when its type repeats, and only the type id is
            // deduplicated.
            _headers.Add(header);

            // Lookup is by exact Type, so a type derived from one in the table still gets its own
            // id.
            if (SaveData.ContainsKey(header.Type))
                return;

            if (_saveData.ContainsKey(header.Type))
                return;

            // Ids count up from 1: a first custom type gets 1, a second distinct one gets 2, and a
            // repeat of the first keeps 1.
            var indent = _saveData.Count + 1;
            _saveData.Add(header.Type, indent);
        }

        public void SaveMap(BinaryWriter writer)
        {
            // Layout: custom type count, then id and name pairs, then the header count and each
            // header's name, value position and type id.
            writer.Write(_saveData.Count);
            foreach (var item in _saveData)
            {
                writer.Write(item.Value);
                writer.Write(item.Key.AssemblyQualifiedName);
            }

            writer.Write(_headers.Count);
            foreach (var item in _headers)
            {
                writer.Write(item.Name);
                writer.Write(item.ValuePosition);
                // Built-in ids come from the static table, and all others from this instance's
                // ids.
                var type = SaveData.ContainsKey(item.Type) ? SaveData[item.Type] : _saveData[item.Type];
                writer.Write(type);
            }
        }

        public void LoadMap(BinaryReader reader)
        {
            var load = new Dictionary<Int32, Type>();

            var count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                var id = reader.ReadInt32();
                var qualifiedName = reader.ReadString();
                // A name that cannot be resolved throws because throwOnError is true, and ids
                // already in the fixed table are skipped.
                if (!LoadData.ContainsKey(id)) load.Add(id, Type.GetType(qualifiedName, true, ignoreCase: false));
            }

            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                var name = reader.ReadString();
                var valuePosition = reader.ReadInt64();
                var id = reader.ReadInt32();
                // An id found in neither table throws KeyNotFoundException.
                var type = LoadData.ContainsKey(id) ? LoadData[id] : load[id];

                // Loaded headers are appended after any already present, and _saveData stays
                // empty.
                _headers.Add(new StreamHeader(name, type, valuePosition));
            }
        }
    }
}

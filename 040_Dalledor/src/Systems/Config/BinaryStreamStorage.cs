/*
 * Stores configuration sections in a binary stream as an 8-byte offset, then the serialized
 * values, then a type and header map. Serialize writes values through StreamHeader, saves the
 * context's map and patches the offset. Deserialize reads the offset, loads the map first, then
 * goes back to the values. Both methods seek from the stream's position at construction.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Dalledor.Diagnostics.Utility;

namespace Dalledor.Systems.Config
{
    public sealed class BinaryStreamStorage : IConfigurationStorage
    {
        private readonly Stream _stream;
        private readonly Int32 _startPosition;

        public BinaryStreamStorage(Stream stream)
        {
            _stream = stream;
            // Recorded once, and every read and write seeks back here, so bytes before this point
            // are left alone.
            _startPosition = (Int32)_stream.Position;
        }

        /// <summary>
        /// Opens or creates a file in the application base directory, named after the executable
        /// with the extension cfgBD.
        /// </summary>
        public BinaryStreamStorage() :
            this(new FileStream(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                Path.ChangeExtension(Path.GetFileName(PathHelper.ExecutablePath), "cfgBD"))
                , FileMode.OpenOrCreate, FileAccess.ReadWrite))
        {
        }

        #region Члены IConfigurationStorage

        public Boolean CanWrite
        {
            get { return _stream.CanWrite; }
        }

        public Boolean CanRead
        {
            get { return _stream.CanRead; }
        }

        public event EventHandler ConfigurationUpdated;

        private void InvokeConfigurationUpdated()
        {
            if (ConfigurationUpdated != null) ConfigurationUpdated(this, EventArgs.Empty);
        }

        public void Serialize(Configuration configuration, Dictionary<string, Section> sections)
        {
            Verify.State.IsTrue(CanWrite, "Запись в поток закрыта.");

            _stream.Position = _startPosition;

            var writer = new BinaryWriter(_stream);
            // Placeholder for the map offset, overwritten below once it is known, so the values
            // start 8 bytes after the start.
            writer.Write(1L);

            var context = new BinarySerializationContext(configuration, writer);
            StreamHeader.SerializeValue(context, "Configuration", sections);

            var positionToMap = _stream.Position;
            context.Map.SaveMap(writer);

            // With start 0 and values ending at byte 120, the map is written from 120, and 120
            // replaces the placeholder at 0.
            _stream.Position = _startPosition;
            writer.Write(positionToMap);

            _stream.Flush();
        }

        public Dictionary<String, Section> Deserialize(Configuration configuration)
        {
            // An empty or newly created file yields an empty dictionary.
            if (_stream.Length - _stream.Position == 0)
                return new Dictionary<String, Section>();

            _stream.Position = _startPosition;
            var reader = new BinaryReader(_stream);
            var positionToMap = reader.ReadInt64();
            _stream.Position = positionToMap;

            var map = new MapConfiguration();
            map.LoadMap(reader);

            // Skips the 8-byte offset, so reading begins where Serialize began writing values.
            _stream.Position = _startPosition + sizeof(Int64);

            var context = new BinarySerializationContext(configuration, reader, map, _startPosition);
            var holder = StreamHeader.DeserializeValue(context);
            return (Dictionary<String, Section>)holder.Value ?? new Dictionary<String, Section>();
        }

        public Boolean SupportsSerialization(Type type)
        {
            return StreamHeader.SupportsSerialization(type);
        }

        #endregion
    }
}

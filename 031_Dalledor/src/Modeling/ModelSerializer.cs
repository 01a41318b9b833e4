/*
 * Reads and writes a binary model file made of a common header and a version-specific body. The
 * header is a fixed marker followed by the four Int32 parts of a format version. Load uses that
 * version to pick a serializer from the registered list, while Save always writes with the newest
 * one. ModelSerializerV1 defines the body: three counts and three coefficients, then three double
 * arrays whose lengths follow from the counts. Every reader and writer is created with leaveOpen
 * set, so the caller's stream stays open through both the header and body passes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Dalledor.Modeling
{
    /// <summary>
    /// Serializer for model with data processing methods.
    /// </summary>
    public class ModelSerializer : IModelSerializer
    {
        /// <summary>
        /// Written first as a little-endian UInt32; any other value in that position makes Load
        /// fail before the version is read.
        /// </summary>
        private const uint FormatCookie = 0x658F0345;

        /// <summary>
        /// Ordered oldest to newest. MostRecentSerializer takes the last entry, so a new format
        /// version must be appended at the end.
        /// </summary>
        private static readonly IReadOnlyList<IModelSerializer> Serializers = Array.AsReadOnly(new IModelSerializer[]
        {
            new ModelSerializerV1()
        });

        private static IModelSerializer MostRecentSerializer
        {
            get { return Serializers[Serializers.Count - 1]; }
        }

        /// <inheritdoc/>
        public Version FormatVersion
        {
            get { return MostRecentSerializer.FormatVersion; }
        }


        private static Version ReadStreamHeader(Stream stream)
        {
            using (var reader = new BinaryReader(stream, Encoding.UTF8, true))
            {
                // The stream must be positioned at the start of the header; a stream that ends too
                // early makes BinaryReader throw EndOfStreamException.
                if (reader.ReadUInt32() != FormatCookie)
                {
                    throw new InvalidDataException("Invalid data header.");
                }

                // The four parts are read in the order Major, Minor, Build, Revision, matching
                // WriteStreamHeader. The Version constructor rejects a negative part with
                // ArgumentOutOfRangeException.
                return new Version(reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32());
            }
        }
        private static void WriteStreamHeader(Stream stream)
        {
            // The header version and the body always come from the same serializer, so Load later
            // selects that serializer for this file.
            var version = MostRecentSerializer.FormatVersion;

            using (var reader = new BinaryWriter(stream, Encoding.UTF8, true))
            {
                reader.Write(FormatCookie);
                reader.Write(version.Major);
                reader.Write(version.Minor);
                reader.Write(version.Build);
                reader.Write(version.Revision);
            }
        }

        /// <summary>
        /// Loads the model.
        /// </summary>
        /// <param name="stream">The stream with data.</param>
        /// <exception cref="InvalidDataException">Invalid data header.</exception>
        /// <exception cref="InvalidDataException">Invalid inputs count.</exception>
        /// <exception cref="InvalidDataException">Invalid outputs count.</exception>
        /// <exception cref="InvalidDataException">Invalid samples count.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="stream"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException"><paramref name="stream"/> is not readable.</exception>
        public Model Load(Stream stream)
        {
            Verify.Argument.IsNotNull(stream, nameof(stream));
            Verify.Argument.IsTrue(stream.CanRead, nameof(stream), "Stream is not readable.");


            var version = ReadStreamHeader(stream);

            var serializer = Serializers.FirstOrDefault(s => s.FormatVersion == version);

            if (serializer == null)
            {
                throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, "Unsupported model format version: {0}", version));
            }

            // The stream now sits just past the header, which is where the selected serializer's
            // body starts.
            return serializer.Load(stream);
        }
        /// <summary>
        /// Saves the model.
        /// </summary>
        /// <param name="model">The model to save.</param>
        /// <param name="stream">The stream where model must be saved.</param>
        /// <exception cref="ArgumentNullException"><paramref name="stream"/> is <c>null</c> OR <paramref name="model"/> is <c>null</c></exception>
        /// <exception cref="ArgumentException"><paramref name="stream"/> is not writeable.</exception>
        public void Save(Model model, Stream stream)
        {
            Verify.Argument.IsNotNull(model, nameof(model));
            Verify.Argument.IsNotNull(stream, nameof(stream));
            Verify.Argument.IsTrue(stream.CanWrite, nameof(stream), "Stream is not writeable.");


            WriteStreamHeader(stream);

            MostRecentSerializer.Save(model, stream);
        }
    }

    internal sealed class ModelSerializerV1 : IModelSerializer
    {
        #region IModelSerializer

        private static readonly Version _formatVersion = new Version(1, 0, 0, 0);

        public Version FormatVersion
        {
            get { return _formatVersion; }
        }

        #endregion

        /// <summary>
        /// The length comes from the counts read earlier; reading past the end of the stream throws
        /// EndOfStreamException.
        /// </summary>
        private static double[] ReadDoubleArray(BinaryReader reader, int length)
        {
            var arr = new double[length];

            for (var i = 0; i < arr.Length; i++)
            {
                arr[i] = reader.ReadDouble();
            }

            return arr;
        }
        private static void WriteDoubleArray(BinaryWriter writer, double[] array)
        {
            // Array lengths are not written. Load rebuilds them from the counts, and the Model
            // constructor has already tied those counts to these lengths.
            foreach (var item in array)
            {
                writer.Write(item);
            }
        }

        public Model Load(Stream stream)
        {
            Verify.Argument.IsNotNull(stream, nameof(stream));
            Verify.Argument.IsTrue(stream.CanRead, nameof(stream), "Stream is not readable.");

            using (var reader = new BinaryReader(stream, Encoding.UTF8, true))
            {
                // Each count is checked before any array is allocated, so a zero or negative value
                // fails with InvalidDataException.
                var inputsCount = reader.ReadInt32();
                if (inputsCount <= 0)
                {
                    throw new InvalidDataException("Invalid inputs count.");
                }

                var outputsCount = reader.ReadInt32();
                if (outputsCount <= 0)
                {
                    throw new InvalidDataException("Invalid outputs count.");
                }

                var samplesCount = reader.ReadInt32();
                if (samplesCount <= 0)
                {
                    throw new InvalidDataException("Invalid samples count.");
                }

                var kt = reader.ReadDouble();
                var kn = reader.ReadDouble();
                var sm = reader.ReadDouble();

                var normalizationVector = ReadDoubleArray(reader, inputsCount);
                // The body size follows from the counts. With 3 inputs, 2 outputs and 10 samples,
                // the arrays hold 3 + 30 + 20 = 53 doubles, which is 424 bytes after the 36 bytes
                // of counts and coefficients.
                var points = ReadDoubleArray(reader, inputsCount * samplesCount);
                var coefficients = ReadDoubleArray(reader, outputsCount * samplesCount);


                return new Model(inputsCount, outputsCount, samplesCount, normalizationVector, points, coefficients, kt, kn, sm);
            }
        }
        public void Save(Model model, Stream stream)
        {
            Verify.Argument.IsNotNull(model, nameof(model));
            Verify.Argument.IsNotNull(stream, nameof(stream));
            Verify.Argument.IsTrue(stream.CanWrite, nameof(stream), "Stream is not writable.");

            using (var writer = new BinaryWriter(stream, Encoding.UTF8, true))
            {
                // The field order here is the on-disk layout that Load reads back, so both methods
                // must change together.
                writer.Write(model.InputsCount);
                writer.Write(model.OutputsCount);
                writer.Write(model.SamplesCount);
                writer.Write(model.Kt);
                writer.Write(model.Kn);
                writer.Write(model.Sm);

                WriteDoubleArray(writer, model.NormalizationVector);
                WriteDoubleArray(writer, model.Points);
                WriteDoubleArray(writer, model.Coefficients);
            }
        }
    }
}

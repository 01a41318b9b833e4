using System;
using System.Diagnostics.Contracts;
using System.Globalization;
using Dalledor.Primitives;

namespace Dalledor.Imaging
{
    /// <summary>
    ///   Provides parameters for the png compression.
    /// </summary>
    [Serializable]
    public sealed class PngCompressionParameters : CompressionParameters
    {
        /// <summary>
        /// The target format is not serialized, so it is null after deserialization; only the write
        /// options are carried.
        /// </summary>
        [NonSerialized]
        private ImageDataFormat _targetColorFormat;
        private readonly PngImageWriteOptions _options;

        [ContractVerification(false)]
        internal PngImageWriteOptions Options
        {
            [Pure]
            get
            {
                // The getter returns the stored options as is: null when none are held, otherwise
                // the same instance.
                Contract.Ensures(
                    _options == null && Contract.Result<PngImageWriteOptions>() == null ||
                    _options != null && Contract.Result<PngImageWriteOptions>() != null);
                Contract.Ensures(Contract.Result<PngImageWriteOptions>() == null || Object.ReferenceEquals(Contract.Result<PngImageWriteOptions>(), _options));

                return _options;
            }
        }

        /// <summary>
        ///   Initializes a new instance of the <see cref="PngCompressionParameters"/> class with
        ///   the specified compression level.
        /// </summary>
        /// <param name="compressionLevel">
        ///   The compression level, in range <c>[0..10)</c>.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">
        ///   <paramref name="compressionLevel"/> is less than zero or
        ///   greater or equal to <c>10</c>.
        /// </exception>
        public PngCompressionParameters(int compressionLevel)
        {
            // Same unsigned check as DefaultCompressionLevel: only 0 through 9 pass.
            if ((uint)compressionLevel >= 10U)
            {
                throw new ArgumentOutOfRangeException("compressionLevel", "CompressionLevel value must be in range [0..9]");
            }

            // Only the level is set here; interlace method and buffer size keep the defaults of
            // PngImageWriteOptions.
            _options = new PngImageWriteOptions
            {
                CompressionLevel = compressionLevel
            };
        }

        /// <summary>
        ///   Initializes a new instance of the <see cref="PngCompressionParameters"/> class.
        /// </summary>
        public PngCompressionParameters()
        {
            // Reads the process-wide default once, at construction; a later change to
            // DefaultCompressionLevel does not alter this instance.
            _options = new PngImageWriteOptions
            {
                CompressionLevel = PngImageFormat.DefaultCompressionLevel
            };
        }

        /// <summary>
        ///   Gets an image data format in which images are compressed.
        /// </summary>
        /// <value>
        ///   The compression format.
        /// </value>
        public sealed override ImageDataFormat CompressionFormat
        {
            [Pure]
            get
            {
                // Always the shared Png format, whatever the options hold.
                return PngImageFormat.PngDataFormat;
            }
        }

        /// <summary>
        ///   Gets or sets a zlib compression level to compress image bytes.
        /// </summary>
        /// <value>
        ///   The compression level.
        /// </value>
        /// <exception cref="ArgumentOutOfRangeException">
        ///   Cannot assign negative value of greater than or equal to <c>10</c>.
        /// </exception>
        /// <seealso cref="PngImageFormat.DefaultCompressionLevel"/>
        public int CompressionLevel
        {
            [ContractVerification(false)]
            get
            {
                Contract.Ensures(Contract.Result<int>() == Options.CompressionLevel);

                return _options.CompressionLevel;
            }
            set
            {
                // No check is made here; whatever range rule applies is left to
                // PngImageWriteOptions.
                _options.CompressionLevel = value;
            }
        }

        /// <summary>
        ///   Gets or sets the desired interlacing method.
        /// </summary>
        /// <value>
        ///   The interlace method.
        /// </value>
        /// <exception cref="ArgumentOutOfRangeException">
        ///   Cannot assign value that is not equal to either <see cref="PngInterlaceMethod.None"/>
        ///   or <see cref="PngInterlaceMethod.Adam7"/>.
        /// </exception>
        /// <seealso cref="PngImageFormat.DefaultEnableInterlacing"/>
        public PngInterlaceMethod InterlaceMethod
        {
            [ContractVerification(false)]
            get
            {
                Contract.Ensures(Enum.IsDefined(typeof(PngInterlaceMethod), Contract.Result<PngInterlaceMethod>()));
                Contract.Ensures(Contract.Result<PngInterlaceMethod>() == Options.InterlaceMethod);

                return _options.InterlaceMethod;
            }
            set
            {
                // Assigned straight to the options object with no check made here.
                _options.InterlaceMethod = value;
            }
        }

        /// <summary>
        ///   Gets or sets the internal buffer size.
        /// </summary>
        /// <value>
        ///   The size of the internal buffer.
        /// </value>
        ///  <exception cref="ArgumentOutOfRangeException">
        ///    Cannot assign a value that is not greater than or equal to <c>1024</c>.
        ///  </exception>
        public int BufferSize
        {
            [ContractVerification(false)]
            get
            {
                Contract.Ensures(Contract.Result<int>() == Options.BufferSize);

                return _options.BufferSize;
            }
            set
            {
                // Assigned straight to the options object; the documented minimum of 1024 is not
                // checked here.
                _options.BufferSize = value;
            }
        }

        /// <summary>
        ///   Returns a <see cref="string"/> that represents the current object.
        /// </summary>
        /// <returns>
        ///   A <see cref="string"/> that represents the current object.
        /// </returns>
        public sealed override string ToString()
        {
            // Invariant culture keeps the text the same on every machine; BufferSize is not part
            // of it.
            var result = String.Format(
                CultureInfo.InvariantCulture,
                "CompressionLevel = {0}, InterlaceMethod = {1}",
                CompressionLevel, InterlaceMethod);

            return result;
        }
    }
}

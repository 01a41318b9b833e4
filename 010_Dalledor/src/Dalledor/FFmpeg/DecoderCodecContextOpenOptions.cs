namespace Dalledor.FFmpeg
{
    /// <summary>
    /// Contains an information about how to open/initialize a decoder codec context for use.
    /// </summary>
    public class DecoderCodecContextOpenOptions : CodecContextOpenOptions
    {
        private Codec _codec;

        /// <summary>
        /// Gets/sets a codec to use.
        /// </summary>
        /// <exception cref="ArgumentException">The specified codec is not a decoder.</exception>
        public override Codec Codec
        {
            get => _codec;
            set
            {
                // Null is allowed so the codec can be cleared. A non-decoder throws
                // ArgumentException before the field changes.
                Verify.Argument.IsTrue(value == null || value.IsDecoder, nameof(value), "Decoder is required.");
                _codec = value;
            }
        }

        /// <summary>
        /// Gets/sets a time base in which the timestamps of frames are expressed.
        /// </summary>
        public Rational TimeBase { get; set; } = Rational.NaN;

        /// <summary>
        /// Constructs an instance of <see cref="DecoderCodecContextOpenOptions"/> class.
        /// </summary>
        public DecoderCodecContextOpenOptions()
        {

        }
    }
}

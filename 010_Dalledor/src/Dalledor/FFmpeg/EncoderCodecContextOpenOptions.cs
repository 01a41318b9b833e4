namespace Dalledor.FFmpeg
{
    /// <summary>
    /// Contains an information about how to open/initialize a encoder codec context for use.
    /// </summary>
    public class EncoderCodecContextOpenOptions : CodecContextOpenOptions
    {
        /// <summary>
        /// Assigned only through the Codec setter, which admits null or an encoder.
        /// </summary>
        private Codec _codec;

        /// <summary>
        /// Gets/sets a codec to use.
        /// </summary>
        /// <exception cref="ArgumentException">The specified codec is not an encoder.</exception>
        public override Codec Codec
        {
            get => _codec;
            set
            {
                // Null is allowed so the codec can be cleared. A non-encoder throws
                // ArgumentException before the field changes.
                Verify.Argument.IsTrue(value == null || value.IsEncoder, nameof(value), "Encoder is required.");
                _codec = value;
            }
        }

        /// <summary>
        /// Gets/sets a time base in which the timestamps of frames are expressed.
        /// </summary>
        public Rational TimeBase { get; set; } = new Rational(1, 25);

        /// <summary>
        /// Constructs an instance of <see cref="EncoderCodecContextOpenOptions"/> class.
        /// </summary>
        public EncoderCodecContextOpenOptions()
        {

        }
    }
}

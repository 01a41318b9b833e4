namespace Dalledor.FFmpeg
{
    /// <summary>
    /// Extension methods for <see cref="CodecID"/> enumeration.
    /// </summary>
    public static class CodecIDExtensions
    {
        /// <summary>
        /// Tries to find an encoder for the specified codec identifier.
        /// </summary>
        /// <param name="id"></param>
        /// <returns>An instance of <see cref="Codec"/> or <c>null</c>, if encoder was not found.</returns>
        public static Codec FindEncoder(this CodecID id)
            => Library.Codecs.TryFindEncoder(id);

        /// <summary>
        /// Tries to find a decoder for the specified codec identifier.
        /// </summary>
        /// <param name="id"></param>
        /// <returns>An instance of <see cref="Codec"/> or <c>null</c>, if decoder was not found.</returns>
        public static Codec FindDecoder(this CodecID id)
            => Library.Codecs.TryFindDecoder(id);
    }
}

namespace Dalledor.FFmpeg {
    /// <summary>
    /// The outcome of <see cref="Decoder.DecodeNext"/>.
    /// </summary>
    public enum DecodeResult {
        Success,
        Discarded,
        ReachedEOF,
        Aborted,
    }
}

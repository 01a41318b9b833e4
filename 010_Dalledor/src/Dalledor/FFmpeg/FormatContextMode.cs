namespace Dalledor.FFmpeg {
    /// <summary>
    /// Whether a format context reads (demuxes) or writes (muxes).
    /// </summary>
    public enum FormatContextMode {
        Input,
        Output,
    }
}

namespace Dalledor.FFmpeg {
    /// <summary>
    /// The progress reported while an input is opened.
    /// </summary>
    public enum InputContextOpenProgress {
        OpeningInput,
        FindingStreamInfo,
        Opened,
    }
}

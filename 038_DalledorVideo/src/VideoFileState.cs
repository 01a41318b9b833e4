namespace Dalledor.Video
{
    /// <summary>
    /// State of a <see cref="VideoFile"/>.
    /// </summary>
    public enum VideoFileState
    {
        /// <summary>The file is not open.</summary>
        Closed,

        /// <summary>The file is open for reading.</summary>
        Opened,

        /// <summary>The file was created and is open for writing.</summary>
        Created
    }
}

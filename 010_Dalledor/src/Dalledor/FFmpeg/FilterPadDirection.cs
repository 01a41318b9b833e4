namespace Dalledor.FFmpeg {
    /// <summary>
    /// Whether a filter pad takes input or gives output.
    /// </summary>
    public enum FilterPadDirection {
        Input,
        Output,
    }
}

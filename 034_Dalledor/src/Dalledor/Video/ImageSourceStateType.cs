namespace Dalledor.Video
{
    /// <summary>
    /// Kind of the state of an <see cref="IImageSource"/>. States on the way from one steady state to
    /// another carry <see cref="TransitionalFlag"/>. Names the parts use for the same state share
    /// its value.
    /// </summary>
    public enum ImageSourceStateType
    {
        /// <summary>The source has no configuration yet.</summary>
        NotConfigured = 0,
        RequireConfiguration = NotConfigured,

        /// <summary>The source is configured and closed.</summary>
        Closed = 1,
        Configured = Closed,

        /// <summary>The source is open and gives no frames.</summary>
        Opened = 2,

        /// <summary>The source gives frames.</summary>
        Running = 3,
        Started = Running,
        Play = Running,
        Capturing = Running,

        /// <summary>The source runs but receives no frames.</summary>
        NoSignal = 4,
        FaultCapturing = NoSignal,

        /// <summary>The source was disposed.</summary>
        Disposed = 5,

        /// <summary>The source closed after a fault.</summary>
        FaultClosed = 6,

        /// <summary>Set in the states that lead from one steady state to another.</summary>
        TransitionalFlag = 0x100,

        Opening = TransitionalFlag | 1,
        Closing = TransitionalFlag | 2,
        Disposing = TransitionalFlag | 3
    }
}

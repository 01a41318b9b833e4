namespace Dalledor.Video
{
    /// <summary>
    /// The steady state that <see cref="IImageSource.ChangeStateAsync"/> brings a source to. Names
    /// the parts use for the same state share its value.
    /// </summary>
    public enum ImageSourceTargetState
    {
        /// <summary>Closed: the source gives no frames and holds no connection.</summary>
        Closed = 0,
        Stop = Closed,
        Stoped = Closed,
        Dismissed = Closed,

        /// <summary>Running: the source gives frames.</summary>
        Running = 1,
        Start = Running,
        Started = Running,
        Play = Running,
        Capturing = Running
    }
}

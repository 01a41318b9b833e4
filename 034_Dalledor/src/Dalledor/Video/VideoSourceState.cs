namespace Dalledor.Video
{
    /// <summary>
    /// State of an <see cref="IVideoSource"/>. The parts name the same three states in more than
    /// one way (closed/idle, opened/waiting, running/started), so the names of a state share its value
    /// and the states are ordered: closed &lt; opened &lt; running.
    /// </summary>
    public enum VideoSourceState
    {
        /// <summary>The source is closed.</summary>
        Closed = 0,
        None = Closed,
        Idle = Closed,

        /// <summary>The source is open and gives no frames.</summary>
        Opened = 1,
        Open = Opened,
        Waiting = Opened,
        Stopped = Opened,

        /// <summary>The source is running and gives frames.</summary>
        Running = 2,
        Started = Running,
        Starting = Running
    }
}

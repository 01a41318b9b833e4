/*
 * Processing lifecycle states, from NotInitialized (0) through Disposed (7), in declaration order.
 */
namespace CarControl.Recognition
{
    public enum ProcessingStatus : int
    {
        NotInitialized,
        Initializing,
        Stopping,
        Stopped,
        Starting,
        Started,
        Disposing,
        Disposed
    }
}

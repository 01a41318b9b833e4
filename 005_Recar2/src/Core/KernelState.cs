namespace Recar2.Core
{
    /// <summary>
    /// Values are implicit 0 to 7 in declaration order. Stopped means the kernel was stopped but
    /// not disposed, so it can start again; Disposed is final.
    /// </summary>
    public enum KernelState
    {
        /// <summary>
        /// Kernel not init yet
        /// </summary>
        NotInitialized,

        /// <summary>
        /// Init in progress
        /// </summary>
        Initializing,

        /// <summary>
        /// Dispose/Stop in progress
        /// </summary>
        Stopping,

        /// <summary>
        /// OK - stopped, not Disposed
        /// </summary>
        Stopped,

        /// <summary>
        /// Start in progress
        /// </summary>
        Starting,

        /// <summary>
        /// Started - not stopped. Session is active
        /// </summary>
        Started,

        /// <summary>
        /// Dispose in progress
        /// </summary>
        Disposing,

        /// <summary>
        /// Everything is disposed
        /// </summary>
        Disposed
    }
}

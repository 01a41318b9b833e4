using System.Diagnostics.CodeAnalysis;

namespace Dalledor.Video.IPConf
{
    /// <summary>
    /// Options used to scan IP adresses.
    /// </summary>
    public sealed class AddressScanOptions
    {
        /// <summary>
        /// Gets or sets the maximum number of IP addresses probed in parallel.
        /// </summary>
        /// <remarks>
        /// The default value is 8.
        /// </remarks>
        public int MaxParallelProbes { get; set; } = 8;

        /// <summary>
        /// Gets or sets the ping timeout in milliseconds.
        /// </summary>
        /// <remarks>
        /// The default value is 50.
        /// </remarks>
        public int PingTimeout { get; set; } = 50;

        /// <summary>
        /// Gets or sets the HTTP timeout in milliseconds.
        /// </summary>
        /// <remarks>
        /// The default value is 1000.
        /// </remarks>
        public int HttpTimeout { get; set; } = 1_000;
    }
}

using System;
using System.Collections.Generic;

namespace Dalledor.FFmpeg
{
    /// <summary>
    /// Input format context setup options.
    /// </summary>
    public class InputContextOptions
    {
        /// <summary>
        /// Custom options for opening input.<br/>
        /// Dictionary is case-sensitive. Container, codec and protocol options are applied for a specified range.
        /// </summary>
        public Dictionary<string, string> OpenOptions { get; } = [];

        /// <summary>
        /// Explicit input format instance.
        /// </summary>
        public InputFormat? InputFormat { get; set; }

        /// <summary>
        /// Timeout for opening connection to the stream.
        /// </summary>
        public TimeSpan OpenTimeout { get; set; } = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Flags that controls the operation flow.
        /// </summary>
        public FormatContextFlags Flags { get; set; }

        /// <summary>
        /// Value that overrides default stream realtime indication logic.<br/>
        /// By default real-time flag is set only for: RTP, RTSP and SDP muxers.
        /// </summary>
        public bool? TreatAsRealtime { get; set; }

        /// <summary>
        /// Null leaves pause support to be detected while opening.
        /// </summary>
        public bool? SupportsPause { get; set; }

        /// <summary>
        /// What level of compliance for the file format must be.
        /// </summary>
        public StandardCompliance StandardCompliance { get; set; }

        /// <summary>
        /// Size in bytes of data which should be mapped to memory for probing input container.
        /// </summary>
        public long ContainerProbeSize { get; set; } = 5000000;

        /// <summary>
        /// The duration of the stream that should be analyzed for stream information.
        /// </summary>
        public TimeSpan MaxAnalyzeDuration { get; set; }

        /// <summary>
        /// Maximum number of streams that probe analyzes.
        /// </summary>
        public int MaxStreams { get; set; } = 1000;

        /// <summary>
        /// Number of bytes to be initially skipped. Valid only for sequential reading from an input.
        /// </summary>
        public long SkipInitialBytes { get; set; }
    }
}

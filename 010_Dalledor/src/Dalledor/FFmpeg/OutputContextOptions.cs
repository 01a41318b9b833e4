using System.Collections.Generic;
using FFmpeg;

namespace Dalledor.FFmpeg;

/// <summary>
/// Contains additional options that could be passed to
/// <see cref="OutputContext.Create(string?,Dalledor.FFmpeg.OutputContextOptions?)"/> method.
/// </summary>
public class OutputContextOptions
{
    /// <summary>
    /// Gets the dictionary that contains options used when opening the output
    /// context.
    /// </summary>
    public Dictionary<string, string> OpenOptions { get; } = new();

    /// <summary>
    /// Gets or sets the output format, which will be used for the muxing.
    /// </summary>
    /// <remarks>If left <c>null</c>, the output context will try to guess the format based on the URL provided.</remarks>
    public OutputFormat? OutputFormat { get; set; }

    /// <summary>
    /// Gets or sets the format context flags.
    /// </summary>
    public FormatContextFlags Flags { get; set; }
}

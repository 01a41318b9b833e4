/*
 * Describes one loaded FFmpeg library: its name and version, fixed at construction, plus
 * configuration and license strings from native entry points. Those strings come from thread-safe
 * Lazy instances, so each getter runs at most once even under concurrent reads, and later reads
 * return the cached string.
 */
using System;
using System.Runtime.CompilerServices;
using FFmpeg;

namespace Dalledor.FFmpeg;

public sealed partial class ModuleInfo
{
    /// <summary>
    /// Unmanaged cdecl function pointers returning a C string, stored so the native call can wait
    /// until the strings are first read.
    /// </summary>
    private readonly unsafe delegate* unmanaged[Cdecl]<sbyte*> _get_configuration;
    private readonly unsafe delegate* unmanaged[Cdecl]<sbyte*> _get_license;

    private readonly Lazy<string> _configuration;
    private readonly Lazy<string> _license;

    internal unsafe ModuleInfo(
        string name, FFmpegVersion version,
        delegate* unmanaged[Cdecl]<sbyte*> get_configuration,
        delegate* unmanaged[Cdecl]<sbyte*> get_license)
    {
        Name = name;
        // FFmpegVersion is converted to System.Version once, so ToString and comparisons use the
        // managed type.
        Version = version.ToVersion();

        _get_configuration = get_configuration;
        _get_license = get_license;

        _configuration = new Lazy<string>(GetConfiguration, isThreadSafe: true);
        _license = new Lazy<string>(GetLicense, isThreadSafe: true);
    }

    public string Name { get; }

    public Version Version { get; }

    public string Configuration => _configuration.Value;

    public string License => _license.Value;

    public override string ToString() => $"{Name} v{Version}";
}

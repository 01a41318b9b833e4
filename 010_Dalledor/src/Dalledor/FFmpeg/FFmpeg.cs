/*
 * Gathers process-wide entry points into the native FFmpeg libraries. It holds time base
 * constants, error-code checks that turn negative return codes into FFmpegException, and log
 * callback registration. It also keeps one shared instance of each catalog of codecs, formats,
 * filters, protocols and devices. Each lookup property pairs a native struct type with a factory
 * that builds a managed wrapper from a raw pointer. LoadedModulesInfo reads the version,
 * configuration and license entry points of each loaded library once, and exposes them both by
 * name and as an ordered read-only list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using FFmpeg;
using Dalledor.FFmpeg.Common;

namespace Dalledor.FFmpeg;

public static partial class Library
{
    /// <summary>
    /// Ticks per second of the internal clock: one tick is one microsecond, so 1.5 seconds is
    /// 1500000 here.
    /// </summary>
    public const long TimeBase = 1000000;
    /// <summary>
    /// TimeSpan counterpart of the missing-timestamp sentinel below.
    /// </summary>
    public static readonly TimeSpan NoPresentationTimeSpanValue = TimeSpan.MinValue;
    /// <summary>
    /// The same clock as a rational, 1/1000000, for APIs that take a time base.
    /// </summary>
    public static readonly Rational TimeBaseQ = new Rational(1, (int)TimeBase);
    /// <summary>
    /// Sentinel meaning no timestamp; long.MinValue matches the value FFmpeg uses for an unset pts
    /// or dts, so real timestamps never collide with it.
    /// </summary>
    public const long NoPresentationTimeValue = long.MinValue;
    public const int UnknownProfile = -99;
    public const int UnknownLevel = -99;
    public const int QP2Lambda = 118;
    /// <summary>
    /// Extra bytes FFmpeg expects past the end of input data buffers, so buffers handed to native
    /// readers need this much slack after the payload.
    /// </summary>
    public const int InputBufferPaddingSize = 64;
    public const int InputBufferMinSize = 16384;
    /// <summary>
    /// FFmpeg reports failure as a negative return code; zero and positive values, such as byte
    /// counts, mean success.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool IsError(int ret) => ret < 0;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void ThrowOnError(int ret)
    {
        // Only negative codes throw, so a positive count returned by a native call is not treated
        // as an error.
        if (IsError(ret))
        {
            throw CreateException(ret);
        }
    }

    /// <summary>
    /// Builds but does not throw the exception, so callers can write "throw CreateException(ret)"
    /// and the compiler sees the throw.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static Exception CreateException(int ret) => new FFmpegException(GetErrorMessage(ret));

    /// <summary>
    /// Installs a plain callback and clears any extended one, because the wrapper keeps only one
    /// kind active at a time.
    /// </summary>
    public static void SetLogCallback(LogCallback logCallback)
    {
        LogCallbackWrapper.Setup(logCallback);
    }

    public static void SetLogCallback(LogCallbackEx logCallback)
    {
        LogCallbackWrapper.Setup(logCallback);
    }

    /// <summary>
    /// Converts a timestamp in microseconds to timeBase units. Example: 1000 us at 1/90000 rescale
    /// as 1000 * 90000 / (1000000 * 1) = 90 ticks.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static long RescaleTimestamp(long timestamp, Rational timeBase) => Mathematics.Rescale(timestamp,
        timeBase.Denominator, TimeBase * timeBase.Numerator);

    /// <summary>
    /// Each lookup maps a native struct type to a managed wrapper; the factory receives the raw
    /// address as an IntPtr and casts it back to the typed pointer.
    /// </summary>
    internal static StaticWrappersLookup<global::FFmpeg.AVClass, Class> ClassesLookup { get; }
        = new StaticWrappersLookup<global::FFmpeg.AVClass, Class>(CreateClassWrapper);

    internal static unsafe Class CreateClassWrapper(IntPtr pointer) => new Class((global::FFmpeg.AVClass*)pointer);

    internal static StaticWrappersLookup<global::FFmpeg.AVOption, Option> OptionsLookup { get; }
        = new StaticWrappersLookup<global::FFmpeg.AVOption, Option>(CreateOptionWrapper);

    /// <summary>
    /// Native C strings are wrapped the same way, turned into managed strings through
    /// Utility.AsManagedString.
    /// </summary>
    internal static StaticWrappersLookup<sbyte, string> StringsLookup { get; } =
        new StaticWrappersLookup<sbyte, string>(WrapString);

    internal static unsafe string WrapString(IntPtr pointer) => Utility.AsManagedString((sbyte*)pointer);

    internal static unsafe Option CreateOptionWrapper(IntPtr pointer) =>
        new Option((global::FFmpeg.AVOption*)pointer);

    internal static unsafe CodecHardwareConfiguration CreateCodecHardwareConfigurationWrapper(IntPtr pointer) =>
        new CodecHardwareConfiguration((global::FFmpeg.AVCodecHWConfig*)pointer);

    internal static StaticWrappersLookup<global::FFmpeg.AVCodecHWConfig, CodecHardwareConfiguration>
        CodecHardwareConfigurationsLookup { get; } =
        new
            StaticWrappersLookup<global::FFmpeg.AVCodecHWConfig, CodecHardwareConfiguration>(
                CreateCodecHardwareConfigurationWrapper);

    /// <summary>
    /// The catalog instances below are created once by the type initializer and shared across the
    /// process.
    /// </summary>
    public static LoadedModulesInfo LoadedModules { get; } = new LoadedModulesInfo();

    /// <summary>
    /// Two views over the protocol list, told apart by the output flag: one for reading, one for
    /// writing.
    /// </summary>
    public static ProtocolsSequence InputProtocols { get; } = new ProtocolsSequence(output: false);
    public static ProtocolsSequence OutputProtocols { get; } = new ProtocolsSequence(output: true);

    public static CodecsRepository Codecs { get; } = new CodecsRepository();
    public static CodecDescriptorsRepository CodecDescriptors { get; } = new CodecDescriptorsRepository();
    public static CodecParsersRepository CodecParsers { get; } = new CodecParsersRepository();

    public static InputFormatsRepository InputFormats { get; } = new InputFormatsRepository();
    public static OutputFormatsRepository OutputFormats { get; } = new OutputFormatsRepository();
    public static PixelFormatDescriptorsRepository PixelFormatDescriptors { get; } = new PixelFormatDescriptorsRepository();

    public static SupportedHardwareDeviceTypesSequence SupportedHardwareDeviceTypes { get; } = new SupportedHardwareDeviceTypesSequence();

    public static BitStreamFiltersRepository BitStreamFilters { get; } = new BitStreamFiltersRepository();
    public static FiltersRepository Filters { get; } = new FiltersRepository();

    /// <summary>
    /// Device catalogs are split by media type as well as by direction.
    /// </summary>
    public static InputDeviceTypesRepository InputAudioDeviceTypes { get; } = new InputDeviceTypesRepository(MediaType.Audio);
    public static InputDeviceTypesRepository InputVideoDeviceTypes { get; } = new InputDeviceTypesRepository(MediaType.Video);

    public static OutputDeviceTypesRepository OutputAudioDeviceTypes { get; } = new OutputDeviceTypesRepository(MediaType.Audio);
    public static OutputDeviceTypesRepository OutputVideoDeviceTypes { get; } = new OutputDeviceTypesRepository(MediaType.Video);
}

/// <summary>
/// Hidden from IntelliSense; it is reached through Library.LoadedModules.
/// </summary>
[EditorBrowsable(EditorBrowsableState.Never)]
public sealed class LoadedModulesInfo : IReadOnlyList<ModuleInfo>
{
    private readonly ModuleInfo[] _modules;

    /// <summary>
    /// Modules are added in a fixed order with avutil first, so the index of each core library
    /// never changes; a capacity of 8 fits all of them including postproc.
    /// </summary>
    internal unsafe LoadedModulesInfo()
    {
        var modules = new List<ModuleInfo>(8);
        modules.Add(avutil = new ModuleInfo("avutil", lib.avutil.Version, lib.avutil.avutil_configuration, lib.avutil.avutil_license));
        modules.Add(avformat = new ModuleInfo("avformat", lib.avformat.Version, lib.avformat.avformat_configuration, lib.avformat.avformat_license));
        modules.Add(avcodec = new ModuleInfo("avcodec", lib.avcodec.Version, lib.avcodec.avcodec_configuration, lib.avcodec.avcodec_license));
        modules.Add(swresample = new ModuleInfo("swresample", lib.swresample.Version, lib.swresample.swresample_configuration, lib.swresample.swresample_license));
        modules.Add(swscale = new ModuleInfo("swscale", lib.swscale.Version, lib.swscale.swscale_configuration, lib.swscale.swscale_license));
        modules.Add(avfilter = new ModuleInfo("avfilter", lib.avfilter.Version, lib.avfilter.avfilter_configuration, lib.avfilter.avfilter_license));
        modules.Add(avdevice = new ModuleInfo("avdevice", lib.avdevice.Version, lib.avdevice.avdevice_configuration, lib.avdevice.avdevice_license));
        // postproc is optional: when its binding is absent the postproc property stays null and
        // Count is 7 instead of 8.
        if (lib.postproc != null)
        {
            modules.Add(postproc = new ModuleInfo("postproc", lib.postproc.Version, lib.postproc.postproc_configuration, lib.postproc.postproc_license));
        }
        // Copied into a fixed array so the list can't grow after construction.
        _modules = modules.ToArray();
    }

    public ModuleInfo avutil { get; }
    public ModuleInfo avformat { get; }
    public ModuleInfo avcodec { get; }
    public ModuleInfo swresample { get; }
    public ModuleInfo swscale { get; }
    public ModuleInfo avfilter { get; }
    public ModuleInfo avdevice { get; }
    public ModuleInfo postproc { get; }

    public ModuleInfo this[int index] => _modules[index];

    public int Count => _modules.Length;

    /// <summary>
    /// Returning the struct enumerator lets foreach avoid a heap allocation; the interface
    /// overloads below box it.
    /// </summary>
    public ArrayEnumerator<ModuleInfo> GetEnumerator() => new ArrayEnumerator<ModuleInfo>(_modules);

    IEnumerator<ModuleInfo> IEnumerable<ModuleInfo>.GetEnumerator() => GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

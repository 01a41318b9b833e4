/*
 * Wraps a native AVCodec and copies its descriptive data into managed form once, at construction.
 * Names are resolved through the library's shared string lookup. The native terminator-ended
 * arrays of frame rates, sample rates and channel layouts are counted and copied here, while pixel
 * formats, sample formats and profiles go through Utility helpers. Media type, ID, capabilities
 * and lowres limit are read from the native struct on each access instead. Hardware configurations
 * are built only for video codecs; other media types share one empty collection.
 */
using System.Collections.Generic;
using FFmpeg;

namespace Dalledor.FFmpeg;

public partial class Codec
{
    /// <summary>
    /// Read on every access to MediaType, ID, Capabilities and MaxLowResolution, so the native
    /// codec must stay valid for this wrapper's whole lifetime.
    /// </summary>
    private readonly unsafe AVCodec* _codec;

    /// <summary>
    /// Counts entries up to one whose num and den are both zero; a null array counts as 0. For
    /// {30/1, 25/1, 0/0} the result is 2, and a 0/1 entry does not stop the count because its den
    /// is nonzero.
    /// </summary>
    private static unsafe int GetCount(AVRational* array)
    {
        if (array == null)
        {
            return 0;
        }

        var count = 0;
        while (array[count].num != 0 || array[count].den != 0)
        {
            count++;
        }

        return count;
    }

    /// <summary>
    /// Counts ints up to the caller's terminator; a null array counts as 0. For {44100, 48000, 0}
    /// with terminator 0 the result is 2.
    /// </summary>
    private static unsafe int GetCount(int* array, int terminator)
    {
        if (array == null)
        {
            return 0;
        }

        var count = 0;
        while (array[count] != terminator)
        {
            count++;
        }

        return count;
    }

    /// <summary>
    /// Same walk as the int overload, for 64-bit channel-layout masks.
    /// </summary>
    private static unsafe int GetCount(ulong* array, ulong terminator)
    {
        if (array == null)
        {
            return 0;
        }

        var count = 0;
        while (array[count] != terminator)
        {
            count++;
        }

        return count;
    }

    private static unsafe IReadOnlyList<Rational> GetFramerates(AVRational* rates)
    {
        var count = GetCount(rates);
        // A null list and an immediately terminated list both return the shared empty array rather
        // than allocating.
        if (count == 0)
        {
            return Preallocated<Rational>.EmptyArray;
        }

        var framerates = new Rational[count];
        for (var i = 0; i < count; i++)
        {
            framerates[i] = new Rational(rates[i]);
        }

        return framerates;
    }

    private static unsafe IReadOnlyList<int> GetSamplerates(int* rates)
    {
        var count = GetCount(rates, 0);
        if (count == 0)
        {
            return Preallocated<int>.EmptyArray;
        }

        var samplerates = new int[count];
        for (var i = 0; i < count; i++)
        {
            samplerates[i] = rates[i];
        }

        return samplerates;
    }

    private static unsafe IReadOnlyList<AudioChannelLayout> GetChannelLayouts(ulong* layouts)
    {
        var count = GetCount(layouts, 0);
        if (count == 0)
        {
            return Preallocated<AudioChannelLayout>.EmptyArray;
        }

        var channelLayouts = new AudioChannelLayout[count];
        for (var i = 0; i < count; i++)
        {
            channelLayouts[i] = (AudioChannelLayout)layouts[i];
        }

        return channelLayouts;
    }

    internal unsafe Codec(AVCodec* codec)
    {
        _codec = codec;

        // Only Name uses the required lookup; LongName and WrapperName use the plain one, and
        // ToString falls back to Name when LongName is null.
        Name = Library.StringsLookup.GetRequiredWrapper(codec->name);
        LongName = Library.StringsLookup.GetWrapper(codec->long_name);

        SupportedFramerates = GetFramerates(codec->supported_framerates);
        SupportedPixelFormats = Utility.GetPixelFormats(codec->pix_fmts, AVPixelFormat.AV_PIX_FMT_NONE);
        SupportedSamplerates = GetSamplerates(codec->supported_samplerates);
        SupportedSampleFormats = Utility.GetSampleFormats(codec->sample_fmts, AVSampleFormat.AV_SAMPLE_FMT_NONE);
        SupportedChannelLayouts = GetChannelLayouts(codec->channel_layouts);
        Profiles = Utility.GetProfiles(codec->profiles);

        WrapperName = Library.StringsLookup.GetWrapper(codec->wrapper_name);
        Class = Library.ClassesLookup.GetWrapper(codec->priv_class);

        // Only video codecs get a collection built from the native codec.
        HardwareConfigurations = codec->type == AVMediaType.AVMEDIA_TYPE_VIDEO
            ? new CodecHardwareConfigurationsCollection(codec)
            : CodecHardwareConfigurationsCollection.Empty;
    }

    internal unsafe AVCodec* Pointer => _codec;

    public string Name { get; }

    public string LongName { get; }

    public unsafe MediaType MediaType => (MediaType)_codec->type;

    public unsafe CodecID ID => (CodecID)_codec->id;

    public unsafe CodecCapabilities Capabilities => (CodecCapabilities)_codec->capabilities;

    public IReadOnlyList<Rational> SupportedFramerates { get; }

    public IReadOnlyList<PixelFormat> SupportedPixelFormats { get; }

    public IReadOnlyList<int> SupportedSamplerates { get; }

    public IReadOnlyList<SampleFormat> SupportedSampleFormats { get; }

    public IReadOnlyList<AudioChannelLayout> SupportedChannelLayouts { get; }

    public IReadOnlyList<Profile> Profiles { get; }

    public CodecHardwareConfigurationsCollection HardwareConfigurations { get; }

    public unsafe byte MaxLowResolution => _codec->max_lowres;

    public string WrapperName { get; }

    public Class Class { get; }

    public override string ToString()
    {
        // Prefers the descriptive long name and falls back to the short name.
        return LongName ?? Name;
    }
}

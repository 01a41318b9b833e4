/*
 * Wraps a native AVCodecContext and exposes its fields as typed properties. Every access first
 * checks for disposal through SafeGetPointer. Many setters use SafeGetUnopenedPointer instead,
 * which also throws once IsOpen is true. As a result, codec identity, dimensions, formats, color
 * data, bitrate and extradata can only change before opening, while flags, threading, compliance
 * and similar tunables stay writable afterwards. Construction resolves the class wrapper and
 * builds option and child-object views. If any of that throws, the instance disposes itself and
 * rethrows. Extradata is replaced by freeing the current native buffer and copying the new bytes
 * in.
 */
using System;
using System.Runtime.CompilerServices;
using FFmpeg;
using Dalledor.FFmpeg.Common;

namespace Dalledor.FFmpeg;

public unsafe partial class CodecContext : DisposableBase, IOptionsContainer, IPointerProvider, IHaveExtraData
{
    private AVCodecContext* _context;
    /// <summary>
    /// Ownership flag as given by whoever created the wrapper.
    /// </summary>
    private readonly bool _ownsPointer;
    /// <summary>
    /// Backing field for HardwareFramesContext, which exposes it without a setter.
    /// </summary>
    private HardwareFramesContext? _hardwareFramesContext;

    internal CodecContext(AVCodecContext* context, bool ownsPointer)
    {
        _context = context;
        _ownsPointer = ownsPointer;
        // If the class lookup or the option or child views throw, Dispose runs before the
        // exception propagates, so a half-built wrapper is still cleaned up.
        try
        {
            Class = Library.ClassesLookup.GetRequiredWrapper(context->av_class);
            Options = new ObjectOptions(this);
            Children = new ChildObjects(this);
        }
        catch
        {
            Dispose();
            throw;
        }
    }
    
    /// <summary>
    /// Raw access with no disposal check, unlike SafeGetPointer.
    /// </summary>
    internal AVCodecContext* Pointer => _context;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private protected AVCodecContext* SafeGetPointer()
    {
        Verify.State.IsNotDisposed(this, IsDisposed);
        return _context;
    }
    
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private protected AVCodecContext* SafeGetUnopenedPointer()
    {
        Verify.State.IsNotDisposed(this, IsDisposed);
        Verify.State.IsFalse(IsOpen, "This context is already opened.");
        return _context;
    }

    public Class Class { get; }

    public ObjectOptions Options { get; }

    public ChildObjects Children { get; }

    public HardwareDeviceContext? HardwareDeviceContext { get; protected set; }
    
    public HardwareFramesContext? HardwareFramesContext => _hardwareFramesContext;

    public MediaType MediaType
    {
        get => (MediaType)SafeGetPointer()->codec_type;
        set => SafeGetUnopenedPointer()->codec_type = (AVMediaType)value;
    }
    
    /// <summary>
    /// Resolves the native codec pointer through the library's codec registry on every read; the
    /// result is nullable.
    /// </summary>
    public Codec? Codec => Library.Codecs.GetCodec(SafeGetPointer()->codec);

    public CodecID CodecID
    {
        get => (CodecID)SafeGetPointer()->codec_id;
        set => SafeGetUnopenedPointer()->codec_id = (AVCodecID)value;
    }

    public uint CodecTag
    {
        get => SafeGetPointer()->codec_tag;
        set => SafeGetUnopenedPointer()->codec_tag = value;
    }

    public CodecFlags Flags
    { 
        get => (CodecFlags)SafeGetPointer()->flags;
        // Uses SafeGetPointer, so flags can still be changed after opening.
        set => SafeGetPointer()->flags = (int)value;
    }

    public CodecFlags2 Flags2
    {
        get => (CodecFlags2)SafeGetPointer()->flags2;
        set => SafeGetPointer()->flags2 = (int)value;
    }

    public Workarounds Workarounds
    {
        get => (Workarounds)SafeGetPointer()->workaround_bugs;
        set => SafeGetPointer()->workaround_bugs = (int)value;
    }

    public long Bitrate
    {
        get => SafeGetPointer()->bit_rate;
        set
        {
            // The argument check precedes the pointer fetch, so setting -1 on a disposed or opened
            // context reports the bad argument rather than the state.
            Verify.Argument.IsNotNegative(value);
            SafeGetUnopenedPointer()->bit_rate = value;
        }
    }

    public int BitsPerCodedSample
    {
        get => SafeGetPointer()->bits_per_coded_sample;
        set => SafeGetUnopenedPointer()->bits_per_coded_sample = value;
    }

    public int BitsPerRawSample
    {
        get => SafeGetPointer()->bits_per_raw_sample;
        set => SafeGetUnopenedPointer()->bits_per_raw_sample = value;
    }

    public int Profile
    {
        get => SafeGetPointer()->profile;
        set => SafeGetUnopenedPointer()->profile = value;
    }

    public int Level
    {
        get => SafeGetPointer()->level;
        set => SafeGetUnopenedPointer()->level = value;
    }

    public PixelFormat PixelFormat
    {
        get => (PixelFormat)SafeGetPointer()->pix_fmt;
        set => SafeGetUnopenedPointer()->pix_fmt = (AVPixelFormat)value;
    }

    public int Width
    {
        get => SafeGetPointer()->width;
        set
        {
            Verify.Argument.IsNotNegative(value);
            SafeGetUnopenedPointer()->width = value;
        }
    }

    public int Height
    {
        get => SafeGetPointer()->height;
        set
        {
            Verify.Argument.IsNotNegative(value);
            SafeGetUnopenedPointer()->height = value;
        }
    }

    public int DelayedFrames
    {
        // Maps to the native has_b_frames field.
        get => SafeGetPointer()->has_b_frames;
        set => SafeGetUnopenedPointer()->has_b_frames = value;
    }

    public InverseDiscreteCosineTransformAlgorithm InverseDiscreteCosineTransformAlgorithm
    {
        get => (InverseDiscreteCosineTransformAlgorithm)SafeGetPointer()->idct_algo;
        set => SafeGetPointer()->idct_algo = (int)value;
    }

    public StandardCompliance StandardCompliance
    {
        get => (StandardCompliance)SafeGetPointer()->strict_std_compliance;
        set => SafeGetPointer()->strict_std_compliance = (int)value;
    }

    public ThreadType ActiveThreadType => (ThreadType)SafeGetPointer()->active_thread_type;

    public ThreadType ThreadType
    {
        get => (ThreadType)SafeGetPointer()->thread_type;
        set => SafeGetPointer()->thread_type = (int)value;
    }

    public int ThreadCount
    {
        get => SafeGetPointer()->thread_count;
        // Zero passes the check; only negative counts are rejected, and the value may be set after
        // opening.
        set
        {
            Verify.Argument.IsNotNegative(value);
            SafeGetPointer()->thread_count = value;
        }
    }

    public long MaxPixels
    {
        get => SafeGetPointer()->max_pixels;
        set => SafeGetPointer()->max_pixels = value;
    }

    public int FrameNumber => SafeGetPointer()->frame_number;

    public SampleFormat SampleFormat
    {
        get => (SampleFormat)SafeGetPointer()->sample_fmt;
        set => SafeGetUnopenedPointer()->sample_fmt = (AVSampleFormat)value;
    }

    public AudioServiceType AudioServiceType
    {
        get => (AudioServiceType)SafeGetPointer()->audio_service_type;
        set => SafeGetUnopenedPointer()->audio_service_type = (AVAudioServiceType)value;
    }

    public Rational SampleAspectRatio
    {
        // Converts through Rational's native constructor on read and ToNative on write.
        get => new(SafeGetPointer()->sample_aspect_ratio);
        set => SafeGetUnopenedPointer()->sample_aspect_ratio = value.ToNative();
    }

    public ColorPrimaries ColorPrimaries
    {
        get => (ColorPrimaries)SafeGetPointer()->color_primaries;
        set => SafeGetUnopenedPointer()->color_primaries = (AVColorPrimaries)value;
    }

    public ColorTransferCharacteristic ColorTransferCharacteristic
    {
        get => (ColorTransferCharacteristic)SafeGetPointer()->color_trc;
        set => SafeGetUnopenedPointer()->color_trc = (AVColorTransferCharacteristic)value;
    }

    public ColorSpace ColorSpace
    {
        get => (ColorSpace)SafeGetPointer()->colorspace;
        set => SafeGetUnopenedPointer()->colorspace = (AVColorSpace)value;
    }

    public ColorRange ColorRange
    {
        get => (ColorRange)SafeGetPointer()->color_range;
        set => SafeGetUnopenedPointer()->color_range = (AVColorRange)value;
    }

    public ChromaLocation ChromaLocation
    {
        get => (ChromaLocation)SafeGetPointer()->chroma_sample_location;
        set => SafeGetUnopenedPointer()->chroma_sample_location = (AVChromaLocation)value;
    }

    public FieldOrder FieldOrder
    {
        get => (FieldOrder)SafeGetPointer()->field_order;
        set => SafeGetUnopenedPointer()->field_order = (AVFieldOrder)value;
    }

    public CodecExportData ExportSideData
    {
        get => (CodecExportData)SafeGetPointer()->export_side_data;
        set => SafeGetPointer()->export_side_data = (int)value;
    }

    /// <summary>
    /// Frees and nulls the buffer only if present, but zeroes the size in every case so pointer and
    /// size never disagree.
    /// </summary>
    private static void FreeExtraData(AVCodecContext* context)
    {
        if (context->extradata != null)
        {
            Memory.Free(context->extradata);
            context->extradata = null;
        }

        context->extradata_size = 0;
    }

    /// <summary>
    /// Points at the native buffer itself rather than a copy; IntPtr.Zero when no extradata is set.
    /// </summary>
    public IntPtr ExtraData => new(SafeGetPointer()->extradata);
    
    public int ExtraDataSize => SafeGetPointer()->extradata_size;
    
    /// <summary>
    /// Allowed only before opening. The old buffer is always released first, so an empty segment
    /// clears extradata to null and size 0. A 5-byte segment yields a new copied buffer and a size
    /// of 5.
    /// </summary>
    public void SetExtraData(ArraySegment<byte> data)
    {
        var context = SafeGetUnopenedPointer();
        FreeExtraData(context);
        if (data.Count == 0)
        {
            return;
        }

        context->extradata = ExtraDataHelper.Copy(data);
        context->extradata_size = data.Count;
    }

    public Rational FrameRate => new(SafeGetPointer()->framerate);

    /// <summary>
    /// Gives the raw pointer to interface callers without a disposal check.
    /// </summary>
    void* IPointerProvider.Pointer => _context;
}

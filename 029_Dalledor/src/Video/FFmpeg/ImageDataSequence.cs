/*
 * Reads decoded video frames from a URL, a stream or an input context factory and turns each one
 * into image data on demand. The constructor builds a VideoFrameSequence through an overridable
 * hook and sets up an allocator reference, either from the options or newly created. Each
 * TryGetNextFrame advances the enumerator and converts the frame with a converter created on first
 * use from the allocator. It then fills metadata if asked and unreferences the frame. Conversion
 * flags set before the first frame are stored and applied when the converter is created; after
 * that they go straight to the converter.
 */
using System;
using System.IO;
using Dalledor.FFmpeg;
using Dalledor.FFmpeg.Common;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Imaging.FFmpeg;

namespace Dalledor.Video.FFmpeg;

public class ImageDataSequence : DisposableBase
{
    private readonly VideoFrameEnumerator _enumerator;
    private readonly Reference<IImageDataAllocator> _imageDataAllocatorReference;
    private readonly IVideoFrameMetadataProvider? _videoFrameMetadataProvider;
    private readonly IImageDataFormatPicker? _imageDataFormatPicker;
    /// <summary>
    /// Created lazily on the first frame, so it is null until then, and Dispose allows for that.
    /// </summary>
    private VideoFrameToImageDataConverter? _imageConverter;

    private VideoFrameToImageDataFlags _videoFrameConversionFlags = VideoFrameToImageDataFlags.AllowFormatConversion;

    public ImageDataSequence(string streamUri, ImageDataSequenceOptions? options = null) : this(
        new UrlInputContextFactory(streamUri, options), options)
    {
    }

    public ImageDataSequence(Stream stream, ImageDataSequenceOptions? options = null) : this(
        new StreamInputContextFactory(stream, options), options)
    {
    }

    public ImageDataSequence(IFactory<InputContext> inputContextFactory, ImageDataSequenceOptions? options = null)
    {
        Verify.Argument.IsNotNull(inputContextFactory, nameof(inputContextFactory));

        // Calls the virtual CreateVideoFrameSequence from the constructor, so an override runs
        // before the derived class's own constructor body.
        var videoFrameSequence = CreateVideoFrameSequence(inputContextFactory);

        try
        {
            _enumerator = videoFrameSequence.GetEnumerator();

            var references = options?.ImageDataAllocatorReference;
            // The options reference is passed to Reference.Copy only when it holds a value;
            // otherwise a new allocator reference is created. Either way, Dispose releases this
            // field.
            _imageDataAllocatorReference = references != null && references.HasValue
                ? Reference.Copy(references)!
                : Reference.Create(ImageDataAllocator.CreateValueSource());

            _imageDataFormatPicker = options?.ImageDataFormatPicker;
            _videoFrameMetadataProvider = options?.VideoFrameMetadataProvider;
        }
        catch
        {
            // Null-conditional calls, because the failure may come before either field is
            // assigned.
            _imageDataAllocatorReference?.Dispose();
            _enumerator?.Dispose();
            throw;
        }
    }

    /// <summary>
    /// Hook for derived classes to adjust enumerator options. It runs during the base constructor,
    /// before derived fields are initialized.
    /// </summary>
    protected virtual void ConfigureVideoFrameSequence(VideoFrameEnumeratorOptions options)
    {
    }

    protected virtual VideoFrameSequence CreateVideoFrameSequence(IFactory<InputContext> inputContextFactory)
    {
        Verify.Argument.IsNotNull(inputContextFactory, nameof(inputContextFactory));

        var enumeratorOptions = new VideoFrameEnumeratorOptions();

        ConfigureVideoFrameSequence(enumeratorOptions);

        return new VideoFrameSequence(inputContextFactory, enumeratorOptions);
    }

    public InputContext InputContext => _enumerator.InputContext;
    public InputMediaStream InputStream => _enumerator.InputStream;

    public VideoFrameToImageDataFlags VideoFrameConversionFlags
    {
        get => _imageConverter?.Flags ?? _videoFrameConversionFlags;
        set
        {
            if (_imageConverter != null)
            {
                _imageConverter.Flags = value;
            }
            else
            {
                _videoFrameConversionFlags = value;
            }
        }
    }

    private bool TryFillFrameData(VideoFrame videoFrame, Reference<ImageData> imageDataReference,
        IImageDataFormatPicker? imageDataFormatPicker = null)
    {
        if (_imageConverter == null)
        {
            var allocator = _imageDataAllocatorReference.Value;

            // Without an allocator the frame can't be converted. The converter stays null, and the
            // next call tries again.
            if (allocator == null)
            {
                return false;
            }

            _imageConverter = new VideoFrameToImageDataConverter(allocator, _imageDataFormatPicker)
            {
                Flags = _videoFrameConversionFlags
            };
        }

        return _imageConverter.TryConvert(videoFrame, imageDataReference, imageDataFormatPicker);
    }

    private bool TryFillFrameMetadata(VideoFrame videoFrame, IMetadataReceiver? metadataReceiver = null)
    {
        if (metadataReceiver != null)
        {
            if (_videoFrameMetadataProvider != null)
            {
                _videoFrameMetadataProvider.FillMetadata(metadataReceiver, _enumerator.CurrentFrameInfo, videoFrame);
                return true;
            }

            // With no metadata provider, the receiver is reset so it holds nothing from earlier
            // calls.
            metadataReceiver.Reset();
        }

        return false;
    }

    public bool TryGetNextFrame(Reference<ImageData> imageDataReference, IMetadataReceiver? metadataReceiver = null,
        IImageDataFormatPicker? imageDataFormatPicker = null)
    {
        Verify.Argument.IsNotNull(imageDataReference, nameof(imageDataReference));
        Verify.Argument.IsFalse(imageDataReference.IsDisposed, nameof(imageDataReference),
            "Specified ImageData reference is disposed.");
        Verify.State.IsNotDisposed(this, IsDisposed);

        if (!_enumerator.MoveNext())
        {
            return false;
        }

        var videoFrame = _enumerator.Current;

        // A null or disposed current frame is treated like the end of the sequence and returns
        // false.
        if (videoFrame == null || videoFrame.IsDisposed)
        {
            return false;
        }

        try
        {
            if (!TryFillFrameData(videoFrame, imageDataReference, imageDataFormatPicker))
            {
                return false;
            }

            // The metadata result is ignored; the frame counts as read once its data has been
            // filled.
            TryFillFrameMetadata(videoFrame, metadataReceiver);
        }
        finally
        {
            // Runs after conversion succeeds, fails or throws, so every frame that MoveNext
            // produced is unreferenced.
            videoFrame.Unreference();
        }

        return true;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            _imageDataAllocatorReference.Dispose();
            _imageConverter?.Dispose();
            _enumerator.Dispose();
        }
    }
}

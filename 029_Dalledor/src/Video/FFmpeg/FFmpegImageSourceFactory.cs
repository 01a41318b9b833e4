using Dalledor.FFmpeg;
using Dalledor.Framework;
using Dalledor.Imaging;

namespace Dalledor.Video.FFmpeg;

/// <summary>
/// Factory class for creation of an instance of <see cref="FFmpegImageSource"/>.
/// </summary>
public class FFmpegImageSourceFactory : ImageSourceFactory<FFmpegImageSource>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="FFmpegImageSourceFactory"/> class.
    /// </summary>
    public FFmpegImageSourceFactory(
        IReadOnlyReference<IImageDataAllocator>? imageDataAllocator = null,
        IDecoderCodecContextFactory? decoderCodecContextFactory = null,
        params IImageSourceExtension<FFmpegImageSource>[] extensions)
        : base(imageDataAllocator, extensions)
    {
        // Stored so that every source created by this factory shares the same decoder factory.
        DecoderCodecContextFactory = decoderCodecContextFactory;
    }

    private IDecoderCodecContextFactory? DecoderCodecContextFactory { get; }

    /// <inheritdoc/>
    public override ImageSourceDescription Description => FFmpegImageSource.SharedDescription;

    /// <summary>
    /// Gets or sets flags applied to created image sources when video frames are converted to image data.
    /// </summary>
    public Dalledor.Imaging.FFmpeg.VideoFrameToImageDataFlags VideoFrameConversionFlags { get; set; } = Dalledor.Imaging.FFmpeg.VideoFrameToImageDataFlags.AllowFormatConversion;

    /// <inheritdoc/>
    protected override FFmpegImageSource CreateCore(IImageSourceExtension<FFmpegImageSource>[] extensions)
    {
        // The conversion flags are copied at creation time. Changing the factory property later
        // does not affect sources that already exist.
        return new FFmpegImageSource(ImageDataAllocatorReference, DecoderCodecContextFactory, extensions)
        {
            VideoFrameConversionFlags = VideoFrameConversionFlags
        };
    }
}

/*
 * Input context options extended with the optional allocator reference, metadata provider and
 * format picker that ImageDataSequence reads.
 */
using Dalledor.FFmpeg;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Imaging.FFmpeg;

namespace Dalledor.Video.FFmpeg;

public class ImageDataSequenceOptions : InputContextOptions
{
    public IReadOnlyReference<IImageDataAllocator>? ImageDataAllocatorReference { get; set; }
    public IVideoFrameMetadataProvider? VideoFrameMetadataProvider { get; set; }
    public IImageDataFormatPicker? ImageDataFormatPicker { get; set; }
}

namespace Dalledor.Imaging.Png;

/// <summary>
/// Represents the PNG encoding options.
/// </summary>
public sealed class PngEncoderOptions
    : CompressionParameters
{
    /// <summary>
    /// Kept in the range 1 to 9 by both the constructor and the setter.
    /// </summary>
    int _compressionLevel;
    /// <summary>
    /// The default size of the destination buffer is 8192 bytes.
    /// </summary>
    int _bufferSize = 8192;

    /// <summary>
    /// Initializes a new instance of the <see cref="PngEncoderOptions"/> class.
    /// </summary>
    /// <param name="compressionLevel">The compression level, in range [1; 9]. Defaults to 6.</param>
    /// <param name="interlaceType">Use non-interlaced or interlaced image.</param>
    /// <param name="compressionType">The PNG compression type (the basic compression method).</param>
    /// <param name="filterType">The PNG filter type.</param>
    public PngEncoderOptions(int compressionLevel = 6, InterlaceType interlaceType = InterlaceType.None, CompressionType compressionType = CompressionType.Base, FilterType filterType = FilterType.Base)
    {
        // Levels outside 1 to 9 throw, so 0 is rejected here.
        Verify.Argument.IsInRange(1, compressionLevel, 9, nameof(compressionLevel));
        // Only the values 0 and 1 pass after the cast to byte.
        Verify.Argument.IsInRange(0, (byte)interlaceType, 1, nameof(interlaceType));

        _compressionLevel = compressionLevel;
        this.InterlaceType = interlaceType;
        this.CompressionType = compressionType;
        this.FilterType = filterType;
    }

    /// <summary>
    /// Gets the default PNG encoder options.
    /// </summary>
    public new static PngEncoderOptions Defaults { get; } = new PngEncoderOptions();

    /// <summary>
    /// Gets the image format used by these parameters.
    /// </summary>
    public override ImageDataFormat CompressionFormat => PngImage.DataFormat;

    /// <summary>
    /// Gets and sets the PNG compression level.
    /// </summary>
    public int CompressionLevel
    {
        get => _compressionLevel;
        set
        {
            // Same range check as the constructor.
            Verify.Argument.IsInRange(1, value, 9);

            _compressionLevel = value;
        }
    }

    /// <summary>
    /// Gets and sets the size of destination buffer.
    /// </summary>
    public int BufferSize
    {
        get => _bufferSize;
        set
        {
            // Zero and negative sizes throw.
            Verify.Argument.IsPositive(value);

            _bufferSize = value;
        }
    }

    /// <summary>
    /// Gets and sets the PNG interlace type.
    /// </summary>
    public InterlaceType InterlaceType { get; set; }

    /// <summary>
    /// Gets and sets the PNG compression type (the basic compression method).
    /// </summary>
    public CompressionType CompressionType { get; set; }

    /// <summary>
    /// Gets and sets the PNG filter type.
    /// </summary>
    public FilterType FilterType { get; set; }
}

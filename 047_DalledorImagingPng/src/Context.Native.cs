using Dalledor.Imaging.Png.Native;

namespace Dalledor.Imaging.Png;

/// <summary>
/// Reads of the image header through libpng's accessors, and the release of the native structures
/// of the encoder and decoder.
/// </summary>
public abstract unsafe partial class Context
{
    /// <summary>
    /// Calls the accessor once both structures exist; otherwise returns the given default.
    /// </summary>
    private protected uint GetValueOrDefault(delegate* unmanaged[Cdecl]<png_struct*, png_info*, uint> accessor, uint defaultValue) =>
        _png != null && _info != null ? accessor(_png, _info) : defaultValue;

    private protected byte GetValueOrDefault(delegate* unmanaged[Cdecl]<png_struct*, png_info*, byte> accessor, byte defaultValue) =>
        _png != null && _info != null ? accessor(_png, _info) : defaultValue;
}

public sealed unsafe partial class PngEncoder
{
    private void DestroyWriteStruct()
    {
        if (_png == null)
            return;

        var png = _png;
        var info = _info;

        libpng.png_destroy_write_struct(&png, &info);

        _png = null;
        _info = null;
    }
}

public sealed unsafe partial class PngDecoder
{
    private void DestroyReadStruct()
    {
        if (_png == null)
            return;

        var png = _png;
        var info = _info;

        libpng.png_destroy_read_struct(&png, &info, null);

        _png = null;
        _info = null;
    }
}

internal sealed unsafe partial class PngEncoderColorConverter
{
    private void Compress(ImageData source, ImageData target, PngEncoderOptions options) =>
        PngImage.EncodeToImageData(source, target, _encoder, options);
}

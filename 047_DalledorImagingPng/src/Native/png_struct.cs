namespace Dalledor.Imaging.Png.Native
{
    /// <summary>
    /// libpng's png_struct (typedef struct png_struct_def png_struct). Since libpng 1.5 its fields
    /// are private to the library (pngstruct.h is not installed), so it is only ever handled by
    /// pointer and read through the png_get_* accessors.
    /// </summary>
    internal struct png_struct
    {
    }
}

namespace Dalledor.Imaging.Png
{
    using Dalledor.Imaging.Png.Native;

    /// <summary>
    /// The constants of png.h under the name the encoders use (png_h.C.PNG_...).
    /// </summary>
    internal static class png_h
    {
        internal static class C
        {
            public const int PNG_COLOR_TYPE_GRAY = Constants.PNG_COLOR_TYPE_GRAY;
            public const int PNG_COLOR_TYPE_RGB = Constants.PNG_COLOR_TYPE_RGB;
        }
    }
}

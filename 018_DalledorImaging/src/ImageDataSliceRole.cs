namespace Dalledor.Imaging
{
    /// <summary>
    /// Describes role of slice object in ImageData
    /// </summary>
    public enum ImageDataSliceRole
    {
        None = 0,
        RGB = 1,
        Palette = RGB + 1,
        Compressed = Palette + 1,

        Y = Compressed + 1,
        U = Y + 1,
        V = U + 1,
        UV = V + 1,
        YUV = UV + 1,

        R = YUV + 1,
        G = R + 1,
        B = G + 1,

        Unknown = int.MaxValue
    }
}

namespace Dalledor.Imaging
{
    /// <summary>
    /// YUV file formats
    /// </summary>
    public enum ColorSpaceFOURCC
    {
        #region Uncompressed RGB

        /// <summary>
        /// Uncompressed RGB (32bpp, EE DIB 0x00000000)
        /// </summary>
        BI_RGB = 0x00000000,
        /// <summary>
        /// Uncompressed RGB (32bpp, 'RGB2' 0x32424752)
        /// </summary>
        RGB = 0x32424752,
        /// <summary>
        /// Uncompressed RGB (8bpp, EE DIB 0x00000001)
        /// </summary>
        BI_RLE8 = 0x00000001,
        /// <summary>
        /// Uncompressed RGB (8bpp, 'RLE8' 0x38454C52)
        /// </summary>
        RLE8 = 0x38454C52,
        /// <summary>
        /// Uncompressed RGB (4bpp, EE DIB 0x00000002)
        /// </summary>
        BI_RLE4 = 0x0000002,
        /// <summary>
        /// Uncompressed RGB (4bpp, 'RLE4' 0x34454C52)
        /// </summary>
        RLE = 0x34454C52,
        /// <summary>
        /// Uncompressed RGB (16bpp, EE DIB 0x00000003)
        /// </summary>
        BI_BITFIELDS = 0x0000003,
        /// <summary>
        /// Uncompressed RGB (32bpp, 0x32776173)
        /// </summary>
        raw = 0x32776173,
        /// <summary>
        /// Uncompressed RGBA
        /// ABGR in X-Box 360
        /// </summary>
        RGBA = 0x41424752,
        /// <summary>
        /// Uncompressed RGBT
        /// TBGR in X-Box 360
        /// </summary>
        RGBT = 0x54424752,

        #endregion

        #region Uncompressed YUV 4:4:4

        /// <summary>
        /// Uncompressed UYV (8/8/8)
        /// ...V U Y in X-Box 360
        /// </summary>
        AYUV = 0x56555941,
        /// <summary>
        /// Uncompressed UYV (5/5/5)
        /// value is actually 4.444-style
        /// </summary>
        CLJR = 0x524A4C43,
        /// <summary>
        /// Uncompressed UYV (4/4/4), but defines the V and Y bits backwards and may have extraneous bit padding at the end of a row or intialization at the start of a frame
        /// </summary>
        cyuv = 0x76757963,
        /// <summary>
        /// Uncompressed grayscale
        /// </summary>
        GREY = 0x59455247,

        #endregion

        #region Uncompressed YUV 4:2:2

        /// <summary>
        /// Uncompressed UYV (8/8/8)
        /// </summary>
        IRAW = 0x57415249,
        /// <summary>
        /// Uncompressed UYVY (8/8/8, alt pixel order)
        /// </summary>
        IUYV = 0x56595549,
        /// <summary>
        /// Uncompressed UYV (4:1:1)
        /// </summary>
        IY41 = 0x31345949,
        IYU1 = 0x31555949,
        IYU2 = 0x32555949,
        /// <summary>
        /// Uncompressed UYVY (8/8/8)
        /// </summary>
        HDYC = 0x43594448,
        UYNV = 0x564E5955,
        UYVP = 0x50565955,
        /// <summary>
        /// Uncompressed UYVY (8/8/8)
        /// </summary>
        UYVY = 0x59565955,
        /// <summary>
        /// Uncompressed UXX V (early predecessor of v210)
        /// </summary>
        V210 = 0x30313256,
        V422 = 0x32323456,
        V655 = 0x35353656,
        /// <summary>
        /// Uncompressed UYVY (8/8/8)
        /// </summary>
        VYUY = 0x59555956,
        /// <summary>
        /// Uncompressed UYVY (8/8/8)
        /// </summary>
        Y422 = 0x32323459,
        /// <summary>
        /// Uncompressed UYVY (8/8/8)
        /// </summary>
        YUY2 = 0x32595559,
        YUYV = 0x56595559,
        YUNV = 0x564E5559,
        YVYU = 0x55595659,

        #endregion

        #region Uncompressed YUV 4:1:1

        Y41P = 0x50313459,
        Y411 = 0x31313459,
        Y211 = 0x31313259,
        Y41T = 0x54313459,
        Y42T = 0x54323459,
        YUVP = 0x50565559,

        #endregion

        #region Uncompressed YUV 4:2:0

        /// <summary>
        /// Uncompressed YUV 4:1:0(8/8/8)
        /// </summary>
        YVU9 = 0x39555659,
        /// <summary>
        /// Uncompressed YUV 4:1:0(8/8/8)
        /// </summary>
        YUV9 = 0x39565559,
        /// <summary>
        /// Uncompressed YUV 4:1:0(8/8/8)
        /// </summary>
        IF09 = 0x39304649,
        /// <summary>
        /// Uncompressed YUV 4:2:2(8/8/8)
        /// </summary>
        YV16 = 0x36315659,
        /// <summary>
        /// Uncompressed YUV 4:2:0(8/8/8)
        /// </summary>
        YV12 = 0x32315659,
        /// <summary>
        /// Uncompressed YUV 4:2:0(8/8/8)
        /// </summary>
        I420 = 0x30323449,
        IYUV = 0x56555949,
        NV12 = 0x3231564E,
        NV21 = 0x3132564E,
        IMC1 = 0x31434D49,
        IMC2 = 0x32434D49,
        IMC3 = 0x33434D49,
        IMC4 = 0x34434D49,
        CLPL = 0x4C504C43,
        Y41B = 0x42313459,
        Y42B = 0x42323459,

        #endregion

        #region Uncompressed YUV 4:0:0

        /// <summary>
        /// Uncompressed Y800 (Monochrome)
        /// </summary>
        Y800 = 0x30303859,
        /// <summary>
        /// Uncompressed Y8 (Monochrome)
        /// </summary>
        Y8 = 0x20203859,
        /// <summary>
        /// Uncompressed Y16 (Monochrome, 16bpp)
        /// </summary>
        Y16 = 0x20363159,

        #endregion

        #region Uncompressed YUV 4:1:1 10bit

        /// <summary>
        /// Uncompressed Cb Y0 Cr Y1 10 Bit
        /// </summary>
        CXY1 = 0x31595843,
        CXY2 = 0x32595843,

        #endregion
    }
}

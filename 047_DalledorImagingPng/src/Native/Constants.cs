#pragma warning disable

namespace Dalledor.Imaging.Png.Native;

    //
    // Constants
    //

    internal static class Constants
    {
        /// <summary>
        /// Adam7 interlacing always covers the image in seven passes.
        /// </summary>
        public const int PNG_INTERLACE_ADAM7_PASSES = 7;

        /// <summary>
        /// Bit flags, so they can be combined in one mode byte.
        /// </summary>
        public const byte PNG_HAVE_IHDR = 1;
        public const byte PNG_HAVE_PLTE = 2;
        public const byte PNG_AFTER_IDAT = 8;

        /// <summary>
        /// Largest value PNG allows for dimensions and chunk lengths.
        /// </summary>
        public const uint PNG_UINT_31_MAX = (uint)0x7fffffffL;
        public const uint PNG_UINT_32_MAX = (uint)0xffffffffL;

        public const byte PNG_COLOR_MASK_PALETTE = 1;
        public const byte PNG_COLOR_MASK_COLOR = 2;
        public const byte PNG_COLOR_MASK_ALPHA = 4;
        
        public const byte PNG_COLOR_TYPE_GRAY = 0;
        /// <summary>
        /// Equals PNG_COLOR_MASK_COLOR | PNG_COLOR_MASK_PALETTE.
        /// </summary>
        public const byte PNG_COLOR_TYPE_PALETTE = 3;
        public const byte PNG_COLOR_TYPE_RGB = 2;
        public const byte PNG_COLOR_TYPE_RGB_ALPHA = 6;
        public const byte PNG_COLOR_TYPE_GRAY_ALPHA = 4;
        
        public const byte PNG_COLOR_TYPE_RGBA = PNG_COLOR_TYPE_RGB_ALPHA; // 6
        public const byte PNG_COLOR_TYPE_GA = PNG_COLOR_TYPE_GRAY_ALPHA;  // 4

        public const byte PNG_COMPRESSION_TYPE_BASE = 0;
        public const byte PNG_COMPRESSION_TYPE_DEFAULT = PNG_COMPRESSION_TYPE_BASE;

        public const byte PNG_FILTER_TYPE_BASE = 0;
        /// <summary>
        /// Only valid alongside intrapixel filtering, not as a general filter method.
        /// </summary>
        public const byte PNG_INTRAPIXEL_DIFFERENCING = 64;
        public const byte PNG_FILTER_TYPE_DEFAULT = PNG_FILTER_TYPE_BASE;

        public const byte PNG_INTERLACE_NONE = 0;
        public const byte PNG_INTERLACE_ADAM7 = 1;
        /// <summary>
        /// Upper bound for range checks; valid interlace values are below it.
        /// </summary>
        public const byte PNG_INTERLACE_LAST = 2; /* Not a valid value */

        /* Maximum length of a keyword */
        public const int PNG_KEYWORD_MAX_LENGTH = 79;
        /// <summary>
        /// An 8-bit palette index reaches at most 256 entries.
        /// </summary>
        public const int PNG_MAX_PALETTE_LENGTH = 256;

        /* These determine if an ancillary chunk's data has been successfully read
         * from the PNG header, or if the application has filled in the corresponding
         * data in the info_struct to be written into the output file. The values
         * of the PNG_INFO_<chunk> defines should NOT be changed.
         */
        public const uint PNG_INFO_gAMA = 0x0001U;
        public const uint PNG_INFO_sBIT = 0x0002U;
        public const uint PNG_INFO_cHRM = 0x0004U;
        public const uint PNG_INFO_PLTE = 0x0008U;
        public const uint PNG_INFO_tRNS = 0x0010U;
        public const uint PNG_INFO_bKGD = 0x0020U;
        public const uint PNG_INFO_hIST = 0x0040U;
        public const uint PNG_INFO_pHYs = 0x0080U;
        public const uint PNG_INFO_oFFs = 0x0100U;                
        public const uint PNG_INFO_tIME = 0x0200U;
        public const uint PNG_INFO_pCAL = 0x0400U;
        public const uint PNG_INFO_sRGB = 0x0800U;
        public const uint PNG_INFO_iCCP = 0x1000U;
        public const uint PNG_INFO_sPLT = 0x2000U;
        public const uint PNG_INFO_sCAL = 0x4000U;
        public const uint PNG_INFO_IDAT = 0x8000U;
        public const uint PNG_INFO_eXIf = 0x10000U;

        /// <summary>
        /// Tells background handling which gamma the background colour uses.
        /// </summary>
        public const int PNG_BACKGROUND_GAMMA_UNKNOWN = 0;
        public const int PNG_BACKGROUND_GAMMA_SCREEN = 1;
        public const int PNG_BACKGROUND_GAMMA_FILE = 2; /* known to be in the file */
        public const int PNG_BACKGROUND_GAMMA_UNIQUE = 3;

        /// <summary>
        /// Chooses whether the filler channel goes before or after the colour samples.
        /// </summary>
        public const int PNG_FILLER_BEFORE = 0;
        public const int PNG_FILLER_AFTER = 1;
    }

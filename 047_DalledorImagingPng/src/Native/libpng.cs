/*
 * Locates the libpng 1.6 shared library when the type is first used, loads it, and resolves its
 * exported functions into static unmanaged function pointers that the rest of the PNG code calls
 * directly. The static constructor gets a finder for the current OS from GetLibraryFinder. The
 * finder turns Name and ReferenceVersion into a file name and probes the runtimes folder, the
 * assembly folder and, on Unix, the system library folders, in that order. Each pointer field is
 * then looked up by its own name through LoadRequired. A missing export disposes the library and
 * fails type initialization, so the readonly pointers are either all set or the type is unusable.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

namespace Dalledor.Imaging.Png.Native
{
    /// <summary>
    /// Every member is static and the static constructor does all the loading, so the first access
    /// to any field here starts the library search. If that search or any lookup fails, this and
    /// every later access throws TypeInitializationException wrapping the original error.
    /// </summary>
    [NativeLibraryImports]
    internal static class libpng
    {
        /// <summary>
        /// Base library name fed into the finder's file name format. With the shown formats this
        /// gives "libpng.dll" on Windows and "libpng16.so.16" on Unix.
        /// </summary>
        private const string Name = "png";
        /// <summary>
        /// Passed to the finder as the major version: libpng 1.6's shared object version. The
        /// Windows format uses only {0}; the Unix one names the library as Debian's libpng16-16
        /// installs it.
        /// </summary>
        private const int ReferenceVersion = 16;

        #region Static Functions

        /// <summary>
        /// Returns the runtime library's version as one integer, major*10000 + minor*100 + release,
        /// so libpng 1.6.37 gives 10637; useful for checking that the loaded file really is 1.6.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<uint> png_access_version_number;
        /// <summary>
        /// Tells libpng how many signature bytes the caller has already consumed from the stream,
        /// so it does not try to read them again.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, int, void> png_set_sig_bytes;
        /// <summary>
        /// Compares the given bytes, from the start offset for the given count (both size_t, hence
        /// nuint), with the PNG signature; zero means they match.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<byte*, nuint, nuint, int> png_sig_cmp;
        /// <summary>
        /// The sbyte* is the C char* version string the caller was built against; the three void*
        /// are the error pointer, error callback and warning callback, passed as raw pointers so
        /// callers can hand in unmanaged function pointers or null.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<sbyte*, void*, void*, void*, png_struct*> png_create_read_struct;
        public static readonly unsafe delegate* unmanaged[Cdecl]<sbyte*, void*, void*, void*, png_struct*> png_create_write_struct;
        /// <summary>
        /// Buffer size is a C size_t, so it is mapped to nuint to keep the right width on both 32-
        /// and 64-bit processes.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, nuint> png_get_compression_buffer_size;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, nuint, void> png_set_compression_buffer_size;
        /// <summary>
        /// Memory from this allocator belongs to the given png_struct's allocator and has to be
        /// released with png_free on the same struct.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, nuint, void*> png_malloc;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, void*, void> png_free;
        /// <summary>
        /// The transformation setters from here down to png_set_strip_16 only register a request on
        /// the read struct; they take effect for rows read after png_read_update_info or
        /// png_start_read_image, so they have to be called before those.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, void> png_set_expand;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, void> png_set_expand_gray_1_2_4_to_8;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, void> png_set_palette_to_rgb;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, void> png_set_tRNS_to_alpha;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, void> png_set_expand_16;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, void> png_set_bgr;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, void> png_set_gray_to_rgb;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, void> png_set_strip_alpha;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, void> png_set_scale_16;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, void> png_set_strip_16;
        /// <summary>
        /// The int is the row interval after which libpng flushes the output stream during writing.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, int, void> png_set_flush;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, void> png_write_flush;
        /// <summary>
        /// The two byte* parameters carry the address of an array of row pointers (image rows and
        /// display rows), matching libpng's png_bytepp, not a single flat pixel buffer; the uint is
        /// the number of rows.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, byte*, byte*, uint, void> png_read_rows;
        /// <summary>
        /// Reads one row into the row buffer and, if given, the display buffer; either pointer may
        /// be null.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, byte*, byte*, void> png_read_row;
        /// <summary>
        /// Like png_read_rows, the byte* is the address of an array of row pointers, one per image
        /// row, each buffer at least png_get_rowbytes long.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, byte*, void> png_read_image;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, byte*, void> png_write_row;
        /// <summary>
        /// Expects an array of row pointers plus a row count, as png_write_image does for the whole
        /// image.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, byte*, uint, void> png_write_rows;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, byte*, void> png_write_image;
        /// <summary>
        /// On writing, png_write_info (or png_write_info_before_PLTE followed by it) has to come
        /// before any row is written, and png_write_end after the last row.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, png_info*, void> png_write_info_before_PLTE;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, png_info*, void> png_write_info;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, png_info*, void> png_write_end;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, png_info*, void> png_read_end;
        /// <summary>
        /// The destroy functions take the addresses of the caller's pointers so libpng can free the
        /// structures and clear those pointers.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, png_info**, void> png_destroy_info_struct;
        /// <summary>
        /// Takes the read struct plus two info structs (main and end), either of which may be a
        /// pointer to null when not allocated.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct**, png_info**, png_info**, void> png_destroy_read_struct;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct**, png_info**, void> png_destroy_write_struct;
        /// <summary>
        /// The two ints set the action for CRC errors in critical and in ancillary chunks
        /// respectively.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, int, int, void> png_set_crc_action;
        /// <summary>
        /// The ints are the filter method and a bit mask of the row filters libpng may choose from
        /// when writing.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, int, int, void> png_set_filter;
        /// <summary>
        /// The doubles are the red and green weights; the fixed variant takes the same weights as
        /// png_fixed_point, scaled by 100000, so 0.5 becomes 50000.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, int, double, double, void> png_set_rgb_to_gray;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, int, int, int, void> png_set_rgb_to_gray_fixed;
        /// <summary>
        /// These five setters tune zlib for image data, while the png_set_text_compression_* ones
        /// tune it separately for compressed text chunks.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, int, void> png_set_compression_level;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, int, void> png_set_compression_mem_level;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, int, void> png_set_compression_strategy;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, int, void> png_set_compression_window_bits;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, int, void> png_set_compression_method;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, int, void> png_set_text_compression_level;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, int, void> png_set_text_compression_mem_level;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, int, void> png_set_text_compression_strategy;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, int, void> png_set_text_compression_window_bits;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, int, void> png_set_text_compression_method;
        /// <summary>
        /// Returns the number of passes the caller has to make over the rows: 7 for an
        /// Adam7-interlaced image, 1 otherwise.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, int> png_set_interlace_handling;
        /// <summary>
        /// Returns null if libpng cannot allocate the info struct, so callers must check before
        /// use.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, png_info*> png_create_info_struct;
        /// <summary>
        /// Reads the chunks up to the start of the image data into the info struct; header getters
        /// are meaningful only after this call.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, png_info*, void> png_read_info;
        /// <summary>
        /// The out pointers receive width, height, bit depth, colour type, interlace method,
        /// compression method and filter method, in that order; a zero result means the header was
        /// not available.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, png_info*, uint*, uint*, int*, int*, int*, int*, int*, uint> png_get_IHDR;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, png_info*, uint, uint, int, int, int, int, int, void> png_set_IHDR;
        /// <summary>
        /// Arguments after the struct are the error pointer and the error and warning callbacks;
        /// png_get_error_ptr hands the same pointer back inside a callback so it can reach the
        /// caller's state.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, void*, void*, void*, void> png_set_error_fn;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, void*> png_get_error_ptr;
        /// <summary>
        /// Installs the I/O pointer, write callback and flush callback; png_get_io_ptr returns that
        /// I/O pointer from inside the callbacks.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, void*, void*, void*, void> png_set_write_fn;
        /// <summary>
        /// Installs the I/O pointer and read callback used in place of C stdio for every byte
        /// libpng reads.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, void*, void*, void> png_set_read_fn;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, void*> png_get_io_ptr;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, void*, void> png_set_read_status_fn;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, void*, void> png_set_write_status_fn;
        /// <summary>
        /// Arguments are the memory pointer, allocate callback and free callback; png_get_mem_ptr
        /// returns the memory pointer inside them.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, void*, void*, void*, void> png_set_mem_fn;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, void*> png_get_mem_ptr;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, void*, void> png_set_read_user_transform_fn;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, void*, void> png_set_write_user_transform_fn;
        /// <summary>
        /// The ints are the bit depth and channel count the user transform produces, so libpng can
        /// size rows after it.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, void*, int, int, void> png_set_user_transform_info;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, void*> png_get_user_transform_ptr;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, uint> png_get_current_row_number;
        /// <summary>
        /// The pass number fits in a byte because Adam7 has at most seven passes.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, byte> png_get_current_pass_number;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, void*, void*, void> png_set_read_user_chunk_fn;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, void*> png_get_user_chunk_ptr;
        /// <summary>
        /// Both pause and skip belong to libpng's progressive reader; the int for pause is a flag
        /// that says whether unprocessed input is saved.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, int, void> png_process_data_pause;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, uint> png_process_data_skip;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, void> png_start_read_image;
        /// <summary>
        /// Applies the requested transformations to the info struct, so that png_get_rowbytes and
        /// png_get_channels afterwards describe the transformed output rows, not the stored ones.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, png_info*, void> png_read_update_info;
        /// <summary>
        /// The uint argument is a mask of chunk flags; the result is the subset of those flags
        /// whose chunks are present in the info struct.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, png_info*, uint, uint> png_get_valid;
        /// <summary>
        /// Row length in bytes as size_t; row buffers handed to the read and write row functions
        /// need at least this many bytes.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, png_info*, nuint> png_get_rowbytes;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, png_info*, byte> png_get_channels;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, png_info*, uint> png_get_image_width;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, png_info*, uint> png_get_image_height;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, png_info*, byte> png_get_bit_depth;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, png_info*, byte> png_get_color_type;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, png_info*, byte> png_get_filter_type;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, png_info*, byte> png_get_interlace_type;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, png_info*, byte> png_get_compression_type;
        /// <summary>
        /// The pHYs and oFFs getters return zero when the matching chunk is absent, so zero cannot
        /// be told apart from a stored zero without png_get_valid.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, png_info*, uint> png_get_pixels_per_meter;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, png_info*, uint> png_get_x_pixels_per_meter;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, png_info*, uint> png_get_y_pixels_per_meter;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, png_info*, float> png_get_pixel_aspect_ratio;
        /// <summary>
        /// Same ratio as png_get_pixel_aspect_ratio, returned as png_fixed_point scaled by 100000.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, png_info*, int> png_get_pixel_aspect_ratio_fixed;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, png_info*, int> png_get_x_offset_pixels;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, png_info*, int> png_get_y_offset_pixels;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, png_info*, int> png_get_x_offset_microns;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, png_info*, int> png_get_y_offset_microns;
        /// <summary>
        /// Receives a pointer into storage owned by the info struct through the png_color_16**; the
        /// caller must not free it.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, png_info*, png_color_16**, uint> png_get_bKGD;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, png_info*, png_color_16*, void> png_set_bKGD;
        /// <summary>
        /// The double and fixed gAMA getters report the same file gamma; the fixed form is scaled
        /// by 100000, so 0.45455 reads as 45455.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, png_info*, double*, uint> png_get_gAMA;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, png_info*, int*, uint> png_get_gAMA_fixed;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, png_info*, double, void> png_set_gAMA;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, png_info*, int, void> png_set_gAMA_fixed;
        /// <summary>
        /// Receives a pointer to the histogram array owned by the info struct, one ushort per
        /// palette entry.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, png_info*, ushort**, uint> png_get_hIST;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, png_info*, ushort*, void> png_set_hIST;
        /// <summary>
        /// The doubles are the screen gamma and the file gamma; the fixed variant takes both scaled
        /// by 100000.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, double, double, void> png_set_gamma;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, int, int, void> png_set_gamma_fixed;
        /// <summary>
        /// After the colour pointer come the gamma code, the need-expand flag and the background
        /// gamma.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, png_color_16*, int, int, double, void> png_set_background;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, png_color_16*, int, int, int, void> png_set_background_fixed;
        /// <summary>
        /// The uint is the filler or alpha value and the int says whether it goes before or after
        /// the colour channels.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, uint, int, void> png_set_filler;
        public static readonly unsafe delegate* unmanaged[Cdecl]<png_struct*, uint, int, void> png_set_add_alpha;

        #endregion

        /// <summary>
        /// Holds the loaded library for the life of the process; LoadRequired reads it, so it has
        /// to be assigned before any pointer is resolved.
        /// </summary>
        private static readonly global::Native.Library _library;

        /// <summary>
        /// Chooses the finder by the OS platform reported by .NET; any OS reported as Unix takes
        /// the Unix finder and its .so file name.
        /// </summary>
        private static ILibraryFinder GetLibraryFinder()
        {
            var platform = Environment.OSVersion.Platform;
            ILibraryFinder libraryFinder;

            switch (platform)
            {
                case PlatformID.Win32NT:
                    libraryFinder = new WindowsLibraryFinder();
                    break;
                case PlatformID.Unix:
                    libraryFinder = new UnixLibraryFinder();
                    break;
                default:
                    // Any other platform stops type initialization before a library is searched
                    // for.
                    throw new PlatformNotSupportedException("OS platform " + platform + " is not supported.");
            }
            return libraryFinder;
        }

        private interface ILibraryFinder
        {
            /// <summary>
            /// Returns null when no candidate file exists rather than throwing.
            /// </summary>
            [SuppressMessage("?", "S4136", Justification = "Optional library has optional name")]
            string? GetOptionalFileName(string libraryName, int majorVersion);
            /// <summary>
            /// Same search as the optional form but throws DllNotFoundException when nothing is
            /// found.
            /// </summary>
            string GetRequiredFileName(string libraryName, int majorVersion);
        }

        /// <summary>
        /// Computes the assembly folder and the runtimes folder once in its constructor and probes
        /// them with a file name built from FileNameFormat.
        /// </summary>
        private class LibraryFinder : ILibraryFinder
        {
            private static string GetAppPath()
            {
                // Location is turned into a Uri and back to LocalPath to get a plain local file
                // path; GetDirectoryName returns null for a root path, which is reported as an
                // error.
                return Path.GetDirectoryName(new Uri(typeof(libpng).Assembly.Location).LocalPath)
                    ?? throw new InvalidOperationException("Unable to detect application path.");
            }

            /// <summary>
            /// Maps the process's architecture to the suffix of the runtimes folder; it reads the
            /// process architecture, so a 32-bit process on a 64-bit OS gets "x86" or "arm".
            /// </summary>
            protected static string GetProcessorArchitectureSuffix()
            {
                var processArchitecture = RuntimeInformation.ProcessArchitecture;
                string processorArchitectureSuffix;

                switch (processArchitecture)
                {
                    case Architecture.X86:
                        processorArchitectureSuffix = "x86";
                        break;
                    case Architecture.X64:
                        processorArchitectureSuffix = "x64";
                        break;
                    case Architecture.Arm:
                        processorArchitectureSuffix = "arm";
                        break;
                    case Architecture.Arm64:
                        processorArchitectureSuffix = "arm64";
                        break;
                    // An architecture outside these four throws during finder construction, before
                    // any file is probed.
                    default: throw new PlatformNotSupportedException(
                        "Processor architecture " + processArchitecture + " is not supported.");
                }
                return processorArchitectureSuffix;
            }

            /// <summary>
            /// RootPath depends on the process architecture, so constructing a finder can already
            /// throw PlatformNotSupportedException.
            /// </summary>
            public LibraryFinder(string platform, string fileNameFormat)
            {
                AppPath = GetAppPath();
                // For example an assembly in /app on Linux x64 gives
                // /app/runtimes/linux-x64/native.
                RootPath = Path.Combine(AppPath, "runtimes", $"{platform}-{GetProcessorArchitectureSuffix()}", "native");
                FileNameFormat = fileNameFormat;
            }

            private string AppPath { get; }
            private string RootPath { get; }
            private string FileNameFormat { get; }

            /// <summary>
            /// {0} is the library name and {1} the major version; InvariantCulture keeps the
            /// number's text independent of the current culture, so ("png", 16) with the Unix
            /// format gives "libpng16.so.16".
            /// </summary>
            private string FormatFileName(string libraryName, int majorVersion) =>
                string.Format(CultureInfo.InvariantCulture, FileNameFormat, libraryName, majorVersion);

            /// <summary>
            /// File.Exists returns false instead of throwing for a missing or inaccessible file, so
            /// such a candidate simply falls through to the next one.
            /// </summary>
            private static string? TryPath(string? path, string fileName)
            {
                path = Path.Combine(path!, fileName);
                return File.Exists(path) ? path : default;
            }

            /// <summary>
            /// On Linux, the folders where the distribution's packages put shared libraries
            /// (Debian: /usr/lib/&lt;multiarch triplet&gt;); elsewhere none.
            /// </summary>
            private static string? TrySystemPaths(string fileName)
            {
                // The Windows finder therefore only ever looks in its two application folders.
                if (Environment.OSVersion.Platform != PlatformID.Unix)
                    return null;

                // The triplet picks the multiarch folder matching the running process, so a 32-bit
                // process does not pick up a 64-bit library.
                var triplet = RuntimeInformation.ProcessArchitecture switch
                {
                    Architecture.X86 => "i386-linux-gnu",
                    Architecture.X64 => "x86_64-linux-gnu",
                    Architecture.Arm => "arm-linux-gnueabihf",
                    Architecture.Arm64 => "aarch64-linux-gnu",
                    _ => null,
                };

                // On Linux x64 the order is /usr/lib/x86_64-linux-gnu, then /lib/x86_64-linux-gnu,
                // then plain /usr/lib; the first existing file wins.
                return (triplet != null ? TryPath("/usr/lib/" + triplet, fileName) ?? TryPath("/lib/" + triplet, fileName) : null)
                    ?? TryPath("/usr/lib", fileName);
            }

            /// <summary>
            /// RootPath is tried first, so a copy in the runtimes folder wins over one placed next
            /// to the assembly, and the system's folders come last.
            /// </summary>
            public string? GetOptionalFileName(string libraryName, int majorVersion)
            {
                var fileName = FormatFileName(libraryName, majorVersion);
                // With the assembly in /app on Linux x64 this tries
                // /app/runtimes/linux-x64/native/libpng16.so.16, then /app/libpng16.so.16, then
                // the system folders.
                return TryPath(RootPath, fileName) ?? TryPath(AppPath, fileName) ?? TrySystemPaths(fileName);
            }

            public string GetRequiredFileName(string libraryName, int majorVersion)
            {
                var fileName = GetOptionalFileName(libraryName, majorVersion);
                // The message names the base library name only, not the file name or folders that
                // were tried.
                return (fileName != null) ? fileName : throw new DllNotFoundException("Unable to locate the " + libraryName + " library.");
            }
        }

        private sealed class WindowsLibraryFinder : LibraryFinder
        {
            /// <summary>
            /// The Windows format has no {1}, so the major version is ignored and any file named
            /// libpng.dll is accepted; only the export lookups later reject an unsuitable one.
            /// </summary>
            public WindowsLibraryFinder() : base("win", "lib{0}.dll") { }
        }

        private sealed class UnixLibraryFinder : LibraryFinder
        {
            /// <summary>
            /// Produces file names such as "libpng16.so.16", found under the "linux-&lt;arch&gt;"
            /// runtime folder or the system's library folders.
            /// </summary>
            public UnixLibraryFinder() : base("linux", "lib{0}{1}.so.{1}") { }
        }

        [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Native function name")]
        static unsafe libpng()
        {
            // Finding the file happens before the try block, so a missing file or unsupported
            // platform throws with nothing loaded and nothing to dispose.
            _library = global::Native.Library.Load(GetLibraryFinder().GetRequiredFileName(Name, ReferenceVersion))!;

            try
            {
                // Each lookup uses nameof of the field, so a field's name is the exported symbol
                // looked up; the cast is not checked against the real C prototype, so a wrong
                // delegate* signature only shows up as a bad call at run time.
                png_access_version_number = (delegate* unmanaged[Cdecl]<uint>)LoadRequired(nameof(png_access_version_number));
                png_create_info_struct = (delegate* unmanaged[Cdecl]<png_struct*, png_info*>)LoadRequired(nameof(png_create_info_struct));
                png_create_read_struct = (delegate* unmanaged[Cdecl]<sbyte*, void*, void*, void*, png_struct*>)LoadRequired(nameof(png_create_read_struct));
                png_create_write_struct = (delegate* unmanaged[Cdecl]<sbyte*, void*, void*, void*, png_struct*>)LoadRequired(nameof(png_create_write_struct));
                png_destroy_info_struct = (delegate* unmanaged[Cdecl]<png_struct*, png_info**, void>)LoadRequired(nameof(png_destroy_info_struct));
                png_destroy_read_struct = (delegate* unmanaged[Cdecl]<png_struct**, png_info**, png_info**, void>)LoadRequired(nameof(png_destroy_read_struct));
                png_destroy_write_struct = (delegate* unmanaged[Cdecl]<png_struct**, png_info**, void>)LoadRequired(nameof(png_destroy_write_struct));
                png_free = (delegate* unmanaged[Cdecl]<png_struct*, void*, void>)LoadRequired(nameof(png_free));
                png_get_bit_depth = (delegate* unmanaged[Cdecl]<png_struct*, png_info*, byte>)LoadRequired(nameof(png_get_bit_depth));
                png_get_bKGD = (delegate* unmanaged[Cdecl]<png_struct*, png_info*, png_color_16**, uint>)LoadRequired(nameof(png_get_bKGD));
                png_get_channels = (delegate* unmanaged[Cdecl]<png_struct*, png_info*, byte>)LoadRequired(nameof(png_get_channels));
                png_get_color_type = (delegate* unmanaged[Cdecl]<png_struct*, png_info*, byte>)LoadRequired(nameof(png_get_color_type));
                png_get_compression_buffer_size = (delegate* unmanaged[Cdecl]<png_struct*, nuint>)LoadRequired(nameof(png_get_compression_buffer_size));
                png_get_compression_type = (delegate* unmanaged[Cdecl]<png_struct*, png_info*, byte>)LoadRequired(nameof(png_get_compression_type));
                png_get_current_pass_number = (delegate* unmanaged[Cdecl]<png_struct*, byte>)LoadRequired(nameof(png_get_current_pass_number));
                png_get_current_row_number = (delegate* unmanaged[Cdecl]<png_struct*, uint>)LoadRequired(nameof(png_get_current_row_number));
                png_get_error_ptr = (delegate* unmanaged[Cdecl]<png_struct*, void*>)LoadRequired(nameof(png_get_error_ptr));
                png_get_filter_type = (delegate* unmanaged[Cdecl]<png_struct*, png_info*, byte>)LoadRequired(nameof(png_get_filter_type));
                png_get_gAMA = (delegate* unmanaged[Cdecl]<png_struct*, png_info*, double*, uint>)LoadRequired(nameof(png_get_gAMA));
                png_get_gAMA_fixed = (delegate* unmanaged[Cdecl]<png_struct*, png_info*, int*, uint>)LoadRequired(nameof(png_get_gAMA_fixed));
                png_get_hIST = (delegate* unmanaged[Cdecl]<png_struct*, png_info*, ushort**, uint>)LoadRequired(nameof(png_get_hIST));
                png_get_IHDR = (delegate* unmanaged[Cdecl]<png_struct*, png_info*, uint*, uint*, int*, int*, int*, int*, int*, uint>)LoadRequired(nameof(png_get_IHDR));
                png_get_image_height = (delegate* unmanaged[Cdecl]<png_struct*, png_info*, uint>)LoadRequired(nameof(png_get_image_height));
                png_get_image_width = (delegate* unmanaged[Cdecl]<png_struct*, png_info*, uint>)LoadRequired(nameof(png_get_image_width));
                png_get_interlace_type = (delegate* unmanaged[Cdecl]<png_struct*, png_info*, byte>)LoadRequired(nameof(png_get_interlace_type));
                png_get_io_ptr = (delegate* unmanaged[Cdecl]<png_struct*, void*>)LoadRequired(nameof(png_get_io_ptr));
                png_get_mem_ptr = (delegate* unmanaged[Cdecl]<png_struct*, void*>)LoadRequired(nameof(png_get_mem_ptr));
                png_get_pixel_aspect_ratio = (delegate* unmanaged[Cdecl]<png_struct*, png_info*, float>)LoadRequired(nameof(png_get_pixel_aspect_ratio));
                png_get_pixel_aspect_ratio_fixed = (delegate* unmanaged[Cdecl]<png_struct*, png_info*, int>)LoadRequired(nameof(png_get_pixel_aspect_ratio_fixed));
                png_get_pixels_per_meter = (delegate* unmanaged[Cdecl]<png_struct*, png_info*, uint>)LoadRequired(nameof(png_get_pixels_per_meter));
                png_get_rowbytes = (delegate* unmanaged[Cdecl]<png_struct*, png_info*, nuint>)LoadRequired(nameof(png_get_rowbytes));
                png_get_user_chunk_ptr = (delegate* unmanaged[Cdecl]<png_struct*, void*>)LoadRequired(nameof(png_get_user_chunk_ptr));
                png_get_user_transform_ptr = (delegate* unmanaged[Cdecl]<png_struct*, void*>)LoadRequired(nameof(png_get_user_transform_ptr));
                png_get_valid = (delegate* unmanaged[Cdecl]<png_struct*, png_info*, uint, uint>)LoadRequired(nameof(png_get_valid));
                png_get_x_offset_microns = (delegate* unmanaged[Cdecl]<png_struct*, png_info*, int>)LoadRequired(nameof(png_get_x_offset_microns));
                png_get_x_offset_pixels = (delegate* unmanaged[Cdecl]<png_struct*, png_info*, int>)LoadRequired(nameof(png_get_x_offset_pixels));
                png_get_x_pixels_per_meter = (delegate* unmanaged[Cdecl]<png_struct*, png_info*, uint>)LoadRequired(nameof(png_get_x_pixels_per_meter));
                png_get_y_offset_microns = (delegate* unmanaged[Cdecl]<png_struct*, png_info*, int>)LoadRequired(nameof(png_get_y_offset_microns));
                png_get_y_offset_pixels = (delegate* unmanaged[Cdecl]<png_struct*, png_info*, int>)LoadRequired(nameof(png_get_y_offset_pixels));
                png_get_y_pixels_per_meter = (delegate* unmanaged[Cdecl]<png_struct*, png_info*, uint>)LoadRequired(nameof(png_get_y_pixels_per_meter));
                png_malloc = (delegate* unmanaged[Cdecl]<png_struct*, nuint, void*>)LoadRequired(nameof(png_malloc));
                png_process_data_pause = (delegate* unmanaged[Cdecl]<png_struct*, int, void>)LoadRequired(nameof(png_process_data_pause));
                png_process_data_skip = (delegate* unmanaged[Cdecl]<png_struct*, uint>)LoadRequired(nameof(png_process_data_skip));
                png_read_end = (delegate* unmanaged[Cdecl]<png_struct*, png_info*, void>)LoadRequired(nameof(png_read_end));
                png_read_image = (delegate* unmanaged[Cdecl]<png_struct*, byte*, void>)LoadRequired(nameof(png_read_image));
                png_read_info = (delegate* unmanaged[Cdecl]<png_struct*, png_info*, void>)LoadRequired(nameof(png_read_info));
                png_read_row = (delegate* unmanaged[Cdecl]<png_struct*, byte*, byte*, void>)LoadRequired(nameof(png_read_row));
                png_read_rows = (delegate* unmanaged[Cdecl]<png_struct*, byte*, byte*, uint, void>)LoadRequired(nameof(png_read_rows));
                png_read_update_info = (delegate* unmanaged[Cdecl]<png_struct*, png_info*, void>)LoadRequired(nameof(png_read_update_info));
                png_set_add_alpha = (delegate* unmanaged[Cdecl]<png_struct*, uint, int, void>)LoadRequired(nameof(png_set_add_alpha));
                png_set_background = (delegate* unmanaged[Cdecl]<png_struct*, png_color_16*, int, int, double, void>)LoadRequired(nameof(png_set_background));
                png_set_background_fixed = (delegate* unmanaged[Cdecl]<png_struct*, png_color_16*, int, int, int, void>)LoadRequired(nameof(png_set_background_fixed));
                png_set_bgr = (delegate* unmanaged[Cdecl]<png_struct*, void>)LoadRequired(nameof(png_set_bgr));
                png_set_bKGD = (delegate* unmanaged[Cdecl]<png_struct*, png_info*, png_color_16*, void>)LoadRequired(nameof(png_set_bKGD));
                png_set_compression_buffer_size = (delegate* unmanaged[Cdecl]<png_struct*, nuint, void>)LoadRequired(nameof(png_set_compression_buffer_size));
                png_set_compression_level = (delegate* unmanaged[Cdecl]<png_struct*, int, void>)LoadRequired(nameof(png_set_compression_level));
                png_set_compression_mem_level = (delegate* unmanaged[Cdecl]<png_struct*, int, void>)LoadRequired(nameof(png_set_compression_mem_level));
                png_set_compression_method = (delegate* unmanaged[Cdecl]<png_struct*, int, void>)LoadRequired(nameof(png_set_compression_method));
                png_set_compression_strategy = (delegate* unmanaged[Cdecl]<png_struct*, int, void>)LoadRequired(nameof(png_set_compression_strategy));
                png_set_compression_window_bits = (delegate* unmanaged[Cdecl]<png_struct*, int, void>)LoadRequired(nameof(png_set_compression_window_bits));
                png_set_crc_action = (delegate* unmanaged[Cdecl]<png_struct*, int, int, void>)LoadRequired(nameof(png_set_crc_action));
                png_set_error_fn = (delegate* unmanaged[Cdecl]<png_struct*, void*, void*, void*, void>)LoadRequired(nameof(png_set_error_fn));
                png_set_expand = (delegate* unmanaged[Cdecl]<png_struct*, void>)LoadRequired(nameof(png_set_expand));
                png_set_expand_16 = (delegate* unmanaged[Cdecl]<png_struct*, void>)LoadRequired(nameof(png_set_expand_16));
                png_set_expand_gray_1_2_4_to_8 = (delegate* unmanaged[Cdecl]<png_struct*, void>)LoadRequired(nameof(png_set_expand_gray_1_2_4_to_8));
                png_set_filler = (delegate* unmanaged[Cdecl]<png_struct*, uint, int, void>)LoadRequired(nameof(png_set_filler));
                png_set_filter = (delegate* unmanaged[Cdecl]<png_struct*, int, int, void>)LoadRequired(nameof(png_set_filter));
                png_set_flush = (delegate* unmanaged[Cdecl]<png_struct*, int, void>)LoadRequired(nameof(png_set_flush));
                png_set_gAMA = (delegate* unmanaged[Cdecl]<png_struct*, png_info*, double, void>)LoadRequired(nameof(png_set_gAMA));
                png_set_gAMA_fixed = (delegate* unmanaged[Cdecl]<png_struct*, png_info*, int, void>)LoadRequired(nameof(png_set_gAMA_fixed));
                png_set_gamma = (delegate* unmanaged[Cdecl]<png_struct*, double, double, void>)LoadRequired(nameof(png_set_gamma));
                png_set_gamma_fixed = (delegate* unmanaged[Cdecl]<png_struct*, int, int, void>)LoadRequired(nameof(png_set_gamma_fixed));
                png_set_gray_to_rgb = (delegate* unmanaged[Cdecl]<png_struct*, void>)LoadRequired(nameof(png_set_gray_to_rgb));
                png_set_hIST = (delegate* unmanaged[Cdecl]<png_struct*, png_info*, ushort*, void>)LoadRequired(nameof(png_set_hIST));
                png_set_IHDR = (delegate* unmanaged[Cdecl]<png_struct*, png_info*, uint, uint, int, int, int, int, int, void>)LoadRequired(nameof(png_set_IHDR));
                png_set_interlace_handling = (delegate* unmanaged[Cdecl]<png_struct*, int>)LoadRequired(nameof(png_set_interlace_handling));
                png_set_mem_fn = (delegate* unmanaged[Cdecl]<png_struct*, void*, void*, void*, void>)LoadRequired(nameof(png_set_mem_fn));
                png_set_palette_to_rgb = (delegate* unmanaged[Cdecl]<png_struct*, void>)LoadRequired(nameof(png_set_palette_to_rgb));
                png_set_read_fn = (delegate* unmanaged[Cdecl]<png_struct*, void*, void*, void>)LoadRequired(nameof(png_set_read_fn));
                png_set_read_status_fn = (delegate* unmanaged[Cdecl]<png_struct*, void*, void>)LoadRequired(nameof(png_set_read_status_fn));
                png_set_read_user_chunk_fn = (delegate* unmanaged[Cdecl]<png_struct*, void*, void*, void>)LoadRequired(nameof(png_set_read_user_chunk_fn));
                png_set_read_user_transform_fn = (delegate* unmanaged[Cdecl]<png_struct*, void*, void>)LoadRequired(nameof(png_set_read_user_transform_fn));
                png_set_rgb_to_gray = (delegate* unmanaged[Cdecl]<png_struct*, int, double, double, void>)LoadRequired(nameof(png_set_rgb_to_gray));
                png_set_rgb_to_gray_fixed = (delegate* unmanaged[Cdecl]<png_struct*, int, int, int, void>)LoadRequired(nameof(png_set_rgb_to_gray_fixed));
                png_set_scale_16 = (delegate* unmanaged[Cdecl]<png_struct*, void>)LoadRequired(nameof(png_set_scale_16));
                png_set_sig_bytes = (delegate* unmanaged[Cdecl]<png_struct*, int, void>)LoadRequired(nameof(png_set_sig_bytes));
                png_set_strip_16 = (delegate* unmanaged[Cdecl]<png_struct*, void>)LoadRequired(nameof(png_set_strip_16));
                png_set_strip_alpha = (delegate* unmanaged[Cdecl]<png_struct*, void>)LoadRequired(nameof(png_set_strip_alpha));
                png_set_text_compression_level = (delegate* unmanaged[Cdecl]<png_struct*, int, void>)LoadRequired(nameof(png_set_text_compression_level));
                png_set_text_compression_mem_level = (delegate* unmanaged[Cdecl]<png_struct*, int, void>)LoadRequired(nameof(png_set_text_compression_mem_level));
                png_set_text_compression_method = (delegate* unmanaged[Cdecl]<png_struct*, int, void>)LoadRequired(nameof(png_set_text_compression_method));
                png_set_text_compression_strategy = (delegate* unmanaged[Cdecl]<png_struct*, int, void>)LoadRequired(nameof(png_set_text_compression_strategy));
                png_set_text_compression_window_bits = (delegate* unmanaged[Cdecl]<png_struct*, int, void>)LoadRequired(nameof(png_set_text_compression_window_bits));
                png_set_tRNS_to_alpha = (delegate* unmanaged[Cdecl]<png_struct*, void>)LoadRequired(nameof(png_set_tRNS_to_alpha));
                png_set_user_transform_info = (delegate* unmanaged[Cdecl]<png_struct*, void*, int, int, void>)LoadRequired(nameof(png_set_user_transform_info));
                png_set_write_fn = (delegate* unmanaged[Cdecl]<png_struct*, void*, void*, void*, void>)LoadRequired(nameof(png_set_write_fn));
                png_set_write_status_fn = (delegate* unmanaged[Cdecl]<png_struct*, void*, void>)LoadRequired(nameof(png_set_write_status_fn));
                png_set_write_user_transform_fn = (delegate* unmanaged[Cdecl]<png_struct*, void*, void>)LoadRequired(nameof(png_set_write_user_transform_fn));
                png_sig_cmp = (delegate* unmanaged[Cdecl]<byte*, nuint, nuint, int>)LoadRequired(nameof(png_sig_cmp));
                png_start_read_image = (delegate* unmanaged[Cdecl]<png_struct*, void>)LoadRequired(nameof(png_start_read_image));
                png_write_end = (delegate* unmanaged[Cdecl]<png_struct*, png_info*, void>)LoadRequired(nameof(png_write_end));
                png_write_flush = (delegate* unmanaged[Cdecl]<png_struct*, void>)LoadRequired(nameof(png_write_flush));
                png_write_image = (delegate* unmanaged[Cdecl]<png_struct*, byte*, void>)LoadRequired(nameof(png_write_image));
                png_write_info = (delegate* unmanaged[Cdecl]<png_struct*, png_info*, void>)LoadRequired(nameof(png_write_info));
                png_write_info_before_PLTE = (delegate* unmanaged[Cdecl]<png_struct*, png_info*, void>)LoadRequired(nameof(png_write_info_before_PLTE));
                png_write_row = (delegate* unmanaged[Cdecl]<png_struct*, byte*, void>)LoadRequired(nameof(png_write_row));
                png_write_rows = (delegate* unmanaged[Cdecl]<png_struct*, byte*, uint, void>)LoadRequired(nameof(png_write_rows));
            }
            catch
            {
                // Any failed lookup lands here; the loaded library is disposed so a
                // half-initialized type does not keep it, and the original exception is rethrown.
                _library.Dispose();

#pragma warning disable CS8625 // Cannot convert null literal to non-nullable reference type.
                // The field is non-nullable, so assigning null needs the warning suppressed; the
                // type cannot be used after this anyway, since its initialization failed.
                _library = null;
#pragma warning restore CS8625 // Cannot convert null literal to non-nullable reference type.
                throw;
            }
        }

        /// <summary>
        /// Looks a symbol up in _library and turns a zero pointer into MissingMethodException,
        /// which the static constructor's catch block handles.
        /// </summary>
        private static nint LoadRequired(string methodName)
        {
            nint ptr = _library.GetFunctionPointer(methodName);
            // A zero pointer means the export was not found; it is never stored in a field, so a
            // successfully initialized type has no null pointers.
            if (ptr == IntPtr.Zero)
            {
                throw new MissingMethodException("libpng: " + methodName + " not found.");
            }
            return ptr;
        }
    }
}

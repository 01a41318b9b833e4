/*
 * Binds the native JPEG library at run time. The static constructor finds the library file, loads
 * it, and resolves each export into a Cdecl unmanaged function pointer kept in a readonly static
 * field. Callers invoke these fields directly, so the first use of any member triggers the whole
 * load. If the constructor throws, .NET rethrows a TypeInitializationException on every later
 * access, so the type stays unusable for the rest of the process. When an export is missing, the
 * loaded library is disposed before the exception propagates.
 */
using Native;
using Native.Finder;
using System;

namespace Dalledor.Imaging.Jpeg.Native
{
    [NativeLibraryImports]
    internal static partial class jpeglib
    {
        /// <summary>
        /// Base name given to the library finder. On Windows the formatter patterns below turn it
        /// into a file name; elsewhere the finder's defaults do.
        /// </summary>
        private const string Name = "jpeg";
        /// <summary>
        /// Passed to GetRequiredFileName together with Name.
        /// </summary>
        private const int ReferenceVersion = 62;

        /// <summary>
        /// Fills a caller-supplied error manager with libjpeg's default handlers and returns the
        /// same pointer. Its handler pointers can then be replaced, for example with the pointers
        /// StaticErrorCallbacks exposes.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_error_mgr*, jpeg_error_mgr*> jpeg_std_error;
        /// <summary>
        /// Takes the struct, the library version the caller expects and the struct size in bytes.
        /// libjpeg rejects a mismatch in either, which catches structs laid out for a different
        /// build.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_compress_struct*, int, nuint, void> jpeg_CreateCompress;
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_decompress_struct*, int, nuint, void> jpeg_CreateDecompress;
        /// <summary>
        /// Frees all memory libjpeg allocated for the object, but not the struct itself, which
        /// belongs to the caller.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_compress_struct*, void> jpeg_destroy_compress;
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_decompress_struct*, void> jpeg_destroy_decompress;
        /// <summary>
        /// The stdio forms take a C FILE* typed as void*, and that FILE* must come from the C
        /// runtime the library uses. jpeg_mem_dest writes to a buffer it allocates and grows,
        /// reporting it through the byte** and nuint* it receives.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_compress_struct*, void*, void> jpeg_stdio_dest;
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_decompress_struct*, void*, void> jpeg_stdio_src;
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_compress_struct*, byte**, nuint*, void> jpeg_mem_dest;
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_decompress_struct*, byte*, nuint, void> jpeg_mem_src;
        /// <summary>
        /// jpeg_set_defaults needs the input color space fields set first and overwrites every
        /// other parameter, so it must run before the other setters.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_compress_struct*, void> jpeg_set_defaults;
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_compress_struct*, J_COLOR_SPACE, void> jpeg_set_colorspace;
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_compress_struct*, void> jpeg_default_colorspace;
        /// <summary>
        /// The byte is a C boolean. Nonzero forces baseline, limiting quantization values to 8
        /// bits.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_compress_struct*, int, byte, void> jpeg_set_quality;
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_compress_struct*, int, byte, void> jpeg_set_linear_quality;
        /// <summary>
        /// Installs a 64-entry basic table scaled by a percentage factor into the given table slot.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_compress_struct*, int, uint*, int, byte, void> jpeg_add_quant_table;
        /// <summary>
        /// Converts a 0 to 100 quality into the percentage that jpeg_set_linear_quality expects.
        /// Example: 75 gives 200 - 150 = 50, and 25 gives 5000 / 25 = 200.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<int, int> jpeg_quality_scaling;
        /// <summary>
        /// Builds a scan script that makes the output progressive.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_compress_struct*, void> jpeg_simple_progression;
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_compress_struct*, byte, void> jpeg_suppress_tables;
        /// <summary>
        /// Take the common struct, so they work for compress and decompress objects alike. The
        /// table is allocated in the object's permanent memory pool.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_common_struct*, JQUANT_TBL*> jpeg_alloc_quant_table;
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_common_struct*, JHUFF_TBL*> jpeg_alloc_huff_table;
        /// <summary>
        /// Compression order is start_compress (TRUE writes all tables), then write_scanlines
        /// repeatedly, then finish_compress. write_scanlines takes row pointers and a row count and
        /// returns the rows actually consumed. finish_compress flushes through the destination
        /// manager's term callback.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_compress_struct*, byte, void> jpeg_start_compress;
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_compress_struct*, byte**, uint, uint> jpeg_write_scanlines;
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_compress_struct*, void> jpeg_finish_compress;
        /// <summary>
        /// Takes downsampled per-component sample rows instead of pixel rows.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_compress_struct*, byte**, uint, uint> jpeg_write_raw_data;
        /// <summary>
        /// Markers must be written after start_compress and before the first scanline.
        /// write_m_header followed by one write_m_byte per byte is the streaming form of
        /// write_marker.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_compress_struct*, int, byte*, uint, void> jpeg_write_marker;
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_compress_struct*, int, uint, void> jpeg_write_m_header;
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_compress_struct*, int, void> jpeg_write_m_byte;
        /// <summary>
        /// Emits a datastream that holds only the current tables.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_compress_struct*, void> jpeg_write_tables;
        /// <summary>
        /// Decompression order is read_header, start_decompress, read_scanlines until all rows are
        /// read, then finish_decompress. The byte results are C booleans, and zero means the data
        /// source suspended.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_decompress_struct*, byte, int> jpeg_read_header;
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_decompress_struct*, byte> jpeg_start_decompress;
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_decompress_struct*, byte**, uint, uint> jpeg_read_scanlines;
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_decompress_struct*, byte> jpeg_finish_decompress;
        /// <summary>
        /// Returns downsampled component data instead of converted pixel rows.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_decompress_struct*, byte**, uint, uint> jpeg_read_raw_data;
        /// <summary>
        /// These drive buffered-image mode, where scans of a multi-scan file are read and displayed
        /// separately. jpeg_consume_input returns a status code rather than a boolean.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_decompress_struct*, byte> jpeg_has_multiple_scans;
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_decompress_struct*, int, byte> jpeg_start_output;
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_decompress_struct*, byte> jpeg_finish_output;
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_decompress_struct*, byte> jpeg_input_complete;
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_decompress_struct*, void> jpeg_new_colormap;
        /// <summary>
        /// Returns a status code such as reached SOS or suspended, not a byte boolean.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_decompress_struct*, int> jpeg_consume_input;
        /// <summary>
        /// Computes output dimensions from the current decompression parameters without starting
        /// decompression.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_decompress_struct*, void> jpeg_calc_output_dimensions;
        /// <summary>
        /// Keeps markers with the given code, up to the byte limit, in the decompress object.
        /// jpeg_set_marker_processor installs a native handler, passed as void*, for one marker
        /// code.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_decompress_struct*, int, uint, void> jpeg_save_markers;
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_decompress_struct*, int, void*, void> jpeg_set_marker_processor;
        /// <summary>
        /// Together with jpeg_copy_critical_parameters, these move DCT coefficient arrays between a
        /// decompressor and a compressor, re-encoding without decoding pixels.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_decompress_struct*, jvirt_barray_control**> jpeg_read_coefficients;
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_compress_struct*, jvirt_barray_control**, void> jpeg_write_coefficients;
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_decompress_struct*, jpeg_compress_struct*, void> jpeg_copy_critical_parameters;
        /// <summary>
        /// Abort returns an object to its idle state so it can be reused, while destroy frees its
        /// memory. The common-struct forms accept either object through a pointer cast.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_compress_struct*, void> jpeg_abort_compress;
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_decompress_struct*, void> jpeg_abort_decompress;
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_common_struct*, void> jpeg_abort;
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_common_struct*, void> jpeg_destroy;
        /// <summary>
        /// libjpeg's default handler for resynchronising after a damaged restart marker. A custom
        /// source manager can install it.
        /// </summary>
        public static readonly unsafe delegate* unmanaged[Cdecl]<jpeg_decompress_struct*, int, byte> jpeg_resync_to_restart;

        /// <summary>
        /// Every function pointer below points into this library and stays valid only while it is
        /// loaded.
        /// </summary>
        private static readonly global::Native.Library _library;

        /// <summary>
        /// On Windows, a custom formatter tries two file name patterns in the default search
        /// directories for the JPEG key. Elsewhere the finder's platform defaults for that key
        /// apply.
        /// </summary>
        private static ILibraryFinder GetLibraryFinder()
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                return new LibraryFinder(LibrarySearchDirectories.GetDefault("JPEG"), new LibraryFileNameFormatter("{0}.dll", "{0}{1}.dll"));
            else
                return LibraryFinder.GetDefault("JPEG");
        }

        /// <summary>
        /// The library is loaded before the try, so only failures while resolving exports reach the
        /// cleanup in catch.
        /// </summary>
        static unsafe jpeglib()
        {
            _library = global::Native.Library.Load(GetLibraryFinder().GetRequiredFileName(Name, ReferenceVersion));
            try
            {
                // Every export is required. One missing function fails the whole type, even if
                // callers never use that function.
                jpeg_abort = (delegate* unmanaged[Cdecl]<jpeg_common_struct*, void>)LoadRequired("jpeg_abort");
                jpeg_abort_compress = (delegate* unmanaged[Cdecl]<jpeg_compress_struct*, void>)LoadRequired("jpeg_abort_compress");
                jpeg_abort_decompress = (delegate* unmanaged[Cdecl]<jpeg_decompress_struct*, void>)LoadRequired("jpeg_abort_decompress");
                jpeg_add_quant_table = (delegate* unmanaged[Cdecl]<jpeg_compress_struct*, int, uint*, int, byte, void>)LoadRequired("jpeg_add_quant_table");
                jpeg_alloc_huff_table = (delegate* unmanaged[Cdecl]<jpeg_common_struct*, JHUFF_TBL*>)LoadRequired("jpeg_alloc_huff_table");
                jpeg_alloc_quant_table = (delegate* unmanaged[Cdecl]<jpeg_common_struct*, JQUANT_TBL*>)LoadRequired("jpeg_alloc_quant_table");
                jpeg_calc_output_dimensions = (delegate* unmanaged[Cdecl]<jpeg_decompress_struct*, void>)LoadRequired("jpeg_calc_output_dimensions");
                jpeg_consume_input = (delegate* unmanaged[Cdecl]<jpeg_decompress_struct*, int>)LoadRequired("jpeg_consume_input");
                jpeg_copy_critical_parameters = (delegate* unmanaged[Cdecl]<jpeg_decompress_struct*, jpeg_compress_struct*, void>)LoadRequired("jpeg_copy_critical_parameters");
                jpeg_CreateCompress = (delegate* unmanaged[Cdecl]<jpeg_compress_struct*, int, nuint, void>)LoadRequired("jpeg_CreateCompress");
                jpeg_CreateDecompress = (delegate* unmanaged[Cdecl]<jpeg_decompress_struct*, int, nuint, void>)LoadRequired("jpeg_CreateDecompress");
                jpeg_default_colorspace = (delegate* unmanaged[Cdecl]<jpeg_compress_struct*, void>)LoadRequired("jpeg_default_colorspace");
                jpeg_destroy = (delegate* unmanaged[Cdecl]<jpeg_common_struct*, void>)LoadRequired("jpeg_destroy");
                jpeg_destroy_compress = (delegate* unmanaged[Cdecl]<jpeg_compress_struct*, void>)LoadRequired("jpeg_destroy_compress");
                jpeg_destroy_decompress = (delegate* unmanaged[Cdecl]<jpeg_decompress_struct*, void>)LoadRequired("jpeg_destroy_decompress");
                jpeg_finish_compress = (delegate* unmanaged[Cdecl]<jpeg_compress_struct*, void>)LoadRequired("jpeg_finish_compress");
                jpeg_finish_decompress = (delegate* unmanaged[Cdecl]<jpeg_decompress_struct*, byte>)LoadRequired("jpeg_finish_decompress");
                jpeg_finish_output = (delegate* unmanaged[Cdecl]<jpeg_decompress_struct*, byte>)LoadRequired("jpeg_finish_output");
                jpeg_has_multiple_scans = (delegate* unmanaged[Cdecl]<jpeg_decompress_struct*, byte>)LoadRequired("jpeg_has_multiple_scans");
                jpeg_input_complete = (delegate* unmanaged[Cdecl]<jpeg_decompress_struct*, byte>)LoadRequired("jpeg_input_complete");
                jpeg_mem_dest = (delegate* unmanaged[Cdecl]<jpeg_compress_struct*, byte**, nuint*, void>)LoadRequired("jpeg_mem_dest");
                jpeg_mem_src = (delegate* unmanaged[Cdecl]<jpeg_decompress_struct*, byte*, nuint, void>)LoadRequired("jpeg_mem_src");
                jpeg_new_colormap = (delegate* unmanaged[Cdecl]<jpeg_decompress_struct*, void>)LoadRequired("jpeg_new_colormap");
                jpeg_quality_scaling = (delegate* unmanaged[Cdecl]<int, int>)LoadRequired("jpeg_quality_scaling");
                jpeg_read_coefficients = (delegate* unmanaged[Cdecl]<jpeg_decompress_struct*, jvirt_barray_control**>)LoadRequired("jpeg_read_coefficients");
                jpeg_read_header = (delegate* unmanaged[Cdecl]<jpeg_decompress_struct*, byte, int>)LoadRequired("jpeg_read_header");
                jpeg_read_raw_data = (delegate* unmanaged[Cdecl]<jpeg_decompress_struct*, byte**, uint, uint>)LoadRequired("jpeg_read_raw_data");
                jpeg_read_scanlines = (delegate* unmanaged[Cdecl]<jpeg_decompress_struct*, byte**, uint, uint>)LoadRequired("jpeg_read_scanlines");
                jpeg_resync_to_restart = (delegate* unmanaged[Cdecl]<jpeg_decompress_struct*, int, byte>)LoadRequired("jpeg_resync_to_restart");
                jpeg_save_markers = (delegate* unmanaged[Cdecl]<jpeg_decompress_struct*, int, uint, void>)LoadRequired("jpeg_save_markers");
                jpeg_set_colorspace = (delegate* unmanaged[Cdecl]<jpeg_compress_struct*, J_COLOR_SPACE, void>)LoadRequired("jpeg_set_colorspace");
                jpeg_set_defaults = (delegate* unmanaged[Cdecl]<jpeg_compress_struct*, void>)LoadRequired("jpeg_set_defaults");
                jpeg_set_linear_quality = (delegate* unmanaged[Cdecl]<jpeg_compress_struct*, int, byte, void>)LoadRequired("jpeg_set_linear_quality");
                jpeg_set_marker_processor = (delegate* unmanaged[Cdecl]<jpeg_decompress_struct*, int, void*, void>)LoadRequired("jpeg_set_marker_processor");
                jpeg_set_quality = (delegate* unmanaged[Cdecl]<jpeg_compress_struct*, int, byte, void>)LoadRequired("jpeg_set_quality");
                jpeg_simple_progression = (delegate* unmanaged[Cdecl]<jpeg_compress_struct*, void>)LoadRequired("jpeg_simple_progression");
                jpeg_start_compress = (delegate* unmanaged[Cdecl]<jpeg_compress_struct*, byte, void>)LoadRequired("jpeg_start_compress");
                jpeg_start_decompress = (delegate* unmanaged[Cdecl]<jpeg_decompress_struct*, byte>)LoadRequired("jpeg_start_decompress");
                jpeg_start_output = (delegate* unmanaged[Cdecl]<jpeg_decompress_struct*, int, byte>)LoadRequired("jpeg_start_output");
                jpeg_std_error = (delegate* unmanaged[Cdecl]<jpeg_error_mgr*, jpeg_error_mgr*>)LoadRequired("jpeg_std_error");
                jpeg_stdio_dest = (delegate* unmanaged[Cdecl]<jpeg_compress_struct*, void*, void>)LoadRequired("jpeg_stdio_dest");
                jpeg_stdio_src = (delegate* unmanaged[Cdecl]<jpeg_decompress_struct*, void*, void>)LoadRequired("jpeg_stdio_src");
                jpeg_suppress_tables = (delegate* unmanaged[Cdecl]<jpeg_compress_struct*, byte, void>)LoadRequired("jpeg_suppress_tables");
                jpeg_write_coefficients = (delegate* unmanaged[Cdecl]<jpeg_compress_struct*, jvirt_barray_control**, void>)LoadRequired("jpeg_write_coefficients");
                jpeg_write_m_byte = (delegate* unmanaged[Cdecl]<jpeg_compress_struct*, int, void>)LoadRequired("jpeg_write_m_byte");
                jpeg_write_m_header = (delegate* unmanaged[Cdecl]<jpeg_compress_struct*, int, uint, void>)LoadRequired("jpeg_write_m_header");
                jpeg_write_marker = (delegate* unmanaged[Cdecl]<jpeg_compress_struct*, int, byte*, uint, void>)LoadRequired("jpeg_write_marker");
                jpeg_write_raw_data = (delegate* unmanaged[Cdecl]<jpeg_compress_struct*, byte**, uint, uint>)LoadRequired("jpeg_write_raw_data");
                jpeg_write_scanlines = (delegate* unmanaged[Cdecl]<jpeg_compress_struct*, byte**, uint, uint>)LoadRequired("jpeg_write_scanlines");
                jpeg_write_tables = (delegate* unmanaged[Cdecl]<jpeg_compress_struct*, void>)LoadRequired("jpeg_write_tables");
            }
            catch
            {
                // Disposal leaves no half-bound library behind. A bare throw keeps the original
                // exception and its stack trace.
                _library.Dispose();
                _library = null;
                throw;
            }
        }

        /// <summary>
        /// Converts a zero address into a MissingMethodException naming the function. This
        /// guarantees every field above is non-null once the constructor completes.
        /// </summary>
        private static nint LoadRequired(string methodName)
        {
            var result = _library.GetFunctionPointer(methodName);
            if (result == IntPtr.Zero)
                throw new MissingMethodException($"{nameof(jpeglib)}: {methodName} not found.");

            return result;
        }
    }
}

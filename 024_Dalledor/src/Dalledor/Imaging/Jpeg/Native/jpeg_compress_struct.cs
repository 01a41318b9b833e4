using static Dalledor.Imaging.Jpeg.Native.Constants;

namespace Dalledor.Imaging.Jpeg.Native;

/// <summary>
/// Field order and types must match the native struct exactly; any change shifts every later
/// offset.
/// </summary>
internal struct jpeg_compress_struct
{
    /// <summary>
    /// These first six fields repeat jpeg_common_struct so the codec can treat this struct as the
    /// common one.
    /// </summary>
    public unsafe jpeg_error_mgr* err;
    public unsafe jpeg_memory_mgr* mem;
    public unsafe jpeg_progress_mgr* progress;

    public unsafe void* client_data;

    public int is_decompressor;
    public int global_state;

    /* Destination for compressed data */
    public unsafe jpeg_destination_mgr* dest;

    /* Description of source image --- these fields must be filled in by
   * outer application before starting compression.  in_color_space must
   * be correct before you can even call jpeg_set_defaults().
   */

    public uint image_width; /* input image width */
    public uint image_height; /* input image height */
    public int input_components; /* # of color components in input image */
    public J_COLOR_SPACE in_color_space; /* colorspace of input image */
    public double input_gamma; /* image gamma of input image */

    /* Compression parameters --- these fields must be set before calling
   * jpeg_start_compress().  We recommend calling jpeg_set_defaults() to
   * initialize everything to reasonable defaults, then changing anything
   * the application specifically wants to change.  That way you won't get
   * burnt when new parameters are added.  Also note that there are several
   * helper routines to simplify changing parameters.
   */

    public int data_precision; /* bits of precision in image data */

    public int num_components; /* # of color components in JPEG image */
    public J_COLOR_SPACE jpeg_color_space; /* colorspace of JPEG image */

    public unsafe jpeg_component_info* comp_info;

    /// <summary>
    /// Native fixed arrays of pointers are spelled out as separate fields, one per table slot up to
    /// NUM_QUANT_TBLS.
    /// </summary>
    public unsafe JQUANT_TBL* quant_tbl_ptrs0;
    public unsafe JQUANT_TBL* quant_tbl_ptrs1;
    public unsafe JQUANT_TBL* quant_tbl_ptrs2;
    public unsafe JQUANT_TBL* quant_tbl_ptrs3;

    /// <summary>
    /// Four separate fields stand for the native array of NUM_HUFF_TBLS pointers.
    /// </summary>
    public unsafe JHUFF_TBL* dc_huff_tbl_ptrs0;
    public unsafe JHUFF_TBL* dc_huff_tbl_ptrs1;
    public unsafe JHUFF_TBL* dc_huff_tbl_ptrs2;
    public unsafe JHUFF_TBL* dc_huff_tbl_ptrs3;

    public unsafe JHUFF_TBL* ac_huff_tbl_ptrs0;
    public unsafe JHUFF_TBL* ac_huff_tbl_ptrs1;
    public unsafe JHUFF_TBL* ac_huff_tbl_ptrs2;
    public unsafe JHUFF_TBL* ac_huff_tbl_ptrs3;

    /// <summary>
    /// Arithmetic coding conditioning tables, each sized NUM_ARITH_TBLS.
    /// </summary>
    public unsafe fixed byte arith_dc_L[NUM_ARITH_TBLS];
    public unsafe fixed byte arith_dc_U[NUM_ARITH_TBLS];
    public unsafe fixed byte arith_ac_K[NUM_ARITH_TBLS];

    public int num_scans;
    public unsafe jpeg_scan_info* scan_info; /* script for multi-scan file, or NULL */

    /* The default value of scan_info is NULL, which causes a single-scan
   * sequential JPEG file to be emitted.  To create a multi-scan file,
   * set num_scans and scan_info to point to an array of scan definitions.
   */

    public int raw_data_in; /* TRUE=caller supplies downsampled data */
    public int arith_code; /* TRUE=arithmetic coding, FALSE=Huffman */
    public int optimize_coding; /* TRUE=optimize entropy encoding parms */
    public int CCIR601_sampling; /* TRUE=first samples are cosited */
    public int smoothing_factor; /* 1..100, or 0 for no input smoothing */
    public J_DCT_METHOD dct_method; /* DCT algorithm selector */

    /* The restart interval can be specified in absolute MCUs by setting
     * restart_interval, or in MCU rows by setting restart_in_rows
     * (in which case the correct restart_interval will be figured
     * for each scan).
     */
    public uint restart_interval; /* MCUs per restart, or 0 for no restart */
    public int restart_in_rows; /* if > 0, MCU rows per restart interval */

    /* Parameters controlling emission of special markers. */
    public int
        write_JFIF_header; /* should a JFIF marker be written? */
    public byte JFIF_major_version;
    public byte JFIF_minor_version;
    /* These three values are not used by the JPEG code, merely copied */
    /* into the JFIF APP0 marker.  density_unit can be 0 for unknown, */
    /* 1 for dots/inch, or 2 for dots/cm.  Note that the pixel aspect */
    /* ratio is defined by X_density/Y_density even when density_unit=0. */
    public byte density_unit;
    public ushort X_density;
    public ushort Y_density;
    public int write_Adobe_marker; /* should an Adobe marker be written? */

    /* State variable: index of next scanline to be written to
   * jpeg_write_scanlines().  Application may use this to control its
   * processing loop, e.g., "while (next_scanline < image_height)".
   */

    public uint next_scanline;

    /* Remaining fields are known throughout compressor, but generally
   * should not be touched by a surrounding application.
   */

    /*
   * These fields are computed during compression startup
   */
    public int progressive_mode; /* TRUE if scan script uses progressive mode */
    public int max_h_samp_factor; /* largest h_samp_factor */
    public int max_v_samp_factor; /* largest v_samp_factor */

    public uint total_iMCU_rows; /* # of iMCU rows in image */
    /* The coefficient controller's input and output progress is measured in
   * units of "iMCU" (interleaved MCU) rows.  These are the same as MCU rows
   * in fully interleaved JPEG scans, but are used whether the scan is
   * interleaved or not.  We define an iMCU row as v_samp_factor DCT block
   * rows of each component.  Therefore, the IDCT output contains
   * v_samp_factor*DCT_scaled_size sample rows of a component per iMCU row.
   */

    /*
   * These fields are valid during any one scan.
   * They describe the components and MCUs actually appearing in the scan.
   */
    public int comps_in_scan; /* # of JPEG components in this scan */

    /// <summary>
    /// Four fields stand for the native array of MAX_COMPS_IN_SCAN pointers.
    /// </summary>
    public unsafe jpeg_component_info* cur_comp_info0;
    public unsafe jpeg_component_info* cur_comp_info1;
    public unsafe jpeg_component_info* cur_comp_info2;
    public unsafe jpeg_component_info* cur_comp_info3;

    public uint MCUs_per_row; /* # of MCUs across the image */
    public uint MCU_rows_in_scan; /* # of MCU rows in the image */

    public int blocks_in_MCU; /* # of DCT blocks per MCU */

    /// <summary>
    /// Sized by C_MAX_BLOCKS_IN_MCU, so at most 10 blocks fit in one MCU.
    /// </summary>
    public unsafe fixed int MCU_membership[C_MAX_BLOCKS_IN_MCU]; /* MCU_membership[i] is index in cur_comp_info of
   * component owning i'th block in an MCU */

    public int Ss, Se, Ah, Al; /* Progressive JPEG parameters for scan */

    /*
   * Links to compression subobjects (methods and private variables of modules)
   */
    public unsafe jpeg_comp_master* master;
    /// <summary>
    /// Opaque pointers to codec modules; never dereferenced from managed code here.
    /// </summary>
    public unsafe jpeg_c_main_controller* main;
    public unsafe jpeg_c_prep_controller* prep;
    public unsafe jpeg_c_coef_controller* coef;
    public unsafe jpeg_marker_writer* marker;
    public unsafe jpeg_color_converter* cconvert;
    public unsafe jpeg_downsampler* downsample;
    public unsafe jpeg_forward_dct* fdct;
    public unsafe jpeg_entropy_encoder* entropy;
    public unsafe jpeg_scan_info* script_space; /* workspace for jpeg_simple_progression */
    public int script_space_size;
}

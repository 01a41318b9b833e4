/*
 * Field-for-field mirror of the native decompression object, which the library reads and writes by
 * offset, so field order, types and widths must match its header exactly; adding, dropping or
 * resizing one field shifts every later one. Boolean fields are ints holding Constants.TRUE or
 * FALSE. Each group of four table pointers is spelled out as separate fields because C# fixed
 * buffers cannot hold pointer types.
 */
using static Dalledor.Imaging.Jpeg.Native.Constants;

namespace Dalledor.Imaging.Jpeg.Native;

internal struct jpeg_decompress_struct
{
    public unsafe jpeg_error_mgr* err;
    public unsafe jpeg_memory_mgr* mem;
    public unsafe jpeg_progress_mgr* progress;
    public unsafe void* client_data;

    public int is_decompressor;
    public int global_state;

    /// <summary>
    /// Input manager that supplies compressed bytes through its window and callbacks (see
    /// jpeg_source_mgr).
    /// </summary>
    public unsafe jpeg_source_mgr* src;

    /// <summary>
    /// Header facts about the stored image, filled in when the header is read.
    /// </summary>
    public uint image_width;
    public uint image_height;
    public int num_components;
    public J_COLOR_SPACE jpeg_color_space;

    /// <summary>
    /// Decoding parameters start here; they are set between reading the header and starting
    /// decompression.
    /// </summary>
    public J_COLOR_SPACE out_color_space;

    /// <summary>
    /// Output is scaled by scale_num/scale_denom; for example, 1/2 turns a 640x480 image into
    /// 320x240.
    /// </summary>
    public uint scale_num,
        scale_denom;
    public double output_gamma;
    public int buffered_image;
    public int raw_data_out;

    public J_DCT_METHOD dct_method;

    public int do_fancy_upsampling;
    public int do_block_smoothing;

    public int quantize_colors;
    public J_DITHER_MODE dither_mode;
    public int two_pass_quantize;
    public int desired_number_of_colors;
    public int enable_1pass_quant;
    public int enable_external_quant;
    public int enable_2pass_quant;

    /// <summary>
    /// Output geometry is computed when decompression starts; a row takes output_width *
    /// output_components bytes, for example 320 * 3 = 960 for RGB.
    /// </summary>
    public uint output_width;
    public uint output_height;
    public int out_color_components;
    public int output_components;
    public int rec_outbuf_height;
    public int actual_number_of_colors;
    public unsafe byte** colormap;

    /// <summary>
    /// Count of rows already returned; reading continues while it is below output_height.
    /// </summary>
    public uint output_scanline;

    public int input_scan_number;
    public uint input_iMCU_row;

    public int output_scan_number;
    public uint output_iMCU_row;

    public unsafe int* coef_bits;

    public unsafe JQUANT_TBL* quant_tbl_ptrs0;
    public unsafe JQUANT_TBL* quant_tbl_ptrs1;
    public unsafe JQUANT_TBL* quant_tbl_ptrs2;
    public unsafe JQUANT_TBL* quant_tbl_ptrs3;

    public unsafe JHUFF_TBL* dc_huff_tbl_ptrs0;
    public unsafe JHUFF_TBL* dc_huff_tbl_ptrs1;
    public unsafe JHUFF_TBL* dc_huff_tbl_ptrs2;
    public unsafe JHUFF_TBL* dc_huff_tbl_ptrs3;

    public unsafe JHUFF_TBL* ac_huff_tbl_ptrs0;
    public unsafe JHUFF_TBL* ac_huff_tbl_ptrs1;
    public unsafe JHUFF_TBL* ac_huff_tbl_ptrs2;
    public unsafe JHUFF_TBL* ac_huff_tbl_ptrs3;

    public int data_precision;
    public unsafe jpeg_component_info* comp_info;
    public int progressive_mode;
    public int arith_code;

    /// <summary>
    /// Each arithmetic-coding table array holds NUM_ARITH_TBLS, that is 16, bytes inline.
    /// </summary>
    public unsafe fixed byte arith_dc_L[NUM_ARITH_TBLS];
    public unsafe fixed byte arith_dc_U[NUM_ARITH_TBLS];
    public unsafe fixed byte arith_ac_K[NUM_ARITH_TBLS];

    public uint restart_interval;

    public int saw_JFIF_marker;
    public byte JFIF_major_version;
    public byte JFIF_minor_version;
    public byte density_unit;
    public ushort X_density;
    public ushort Y_density;

    public int saw_Adobe_marker;
    public byte Adobe_transform;

    public int CCIR601_sampling;
    public unsafe jpeg_marker_struct* marker_list;

    public int max_h_samp_factor;
    public int max_v_samp_factor;

    public int min_DCT_scaled_size;
    public uint total_iMCU_rows;

    public unsafe byte* sample_range_limit;

    public int comps_in_scan;
    public unsafe jpeg_component_info* cur_comp_info0;
    public unsafe jpeg_component_info* cur_comp_info1;
    public unsafe jpeg_component_info* cur_comp_info2;
    public unsafe jpeg_component_info* cur_comp_info3;

    public uint MCUs_per_row;
    public uint MCU_rows_in_scan;
    public int blocks_in_MCU;

    /// <summary>
    /// Ten inline ints (D_MAX_BLOCKS_IN_MCU), one per block of an MCU, naming the scan component
    /// that owns it.
    /// </summary>
    public unsafe fixed int MCU_membership[D_MAX_BLOCKS_IN_MCU];

    public int Ss, Se, Ah, Al;
    public int unread_marker;

    public unsafe jpeg_decomp_master* master;
    public unsafe jpeg_d_main_controller* main;
    public unsafe jpeg_d_coef_controller* coef;
    public unsafe jpeg_d_post_controller* post;
    public unsafe jpeg_input_controller* inputctl;
    public unsafe jpeg_marker_reader* marker;
    public unsafe jpeg_entropy_decoder* entropy;
    public unsafe jpeg_inverse_dct* idct;
    public unsafe jpeg_upsampler* upsample;
    public unsafe jpeg_color_deconverter* cconvert;
    public unsafe jpeg_color_quantizer* cquantize;
}

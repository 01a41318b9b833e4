namespace Dalledor.Imaging.Jpeg.Native;

// libjpeg's structures that the compress/decompress structs and jpeglib only point to: their
// fields belong to the library (jpegint.h) or are never read here, so each is handled by pointer only.

internal struct jpeg_component_info { }
internal struct jpeg_comp_master { }
internal struct jpeg_c_main_controller { }
internal struct jpeg_c_prep_controller { }
internal struct jpeg_c_coef_controller { }
internal struct jpeg_marker_writer { }
internal struct jpeg_color_converter { }
internal struct jpeg_downsampler { }
internal struct jpeg_forward_dct { }
internal struct jpeg_entropy_encoder { }
internal struct jpeg_decomp_master { }
internal struct jpeg_d_main_controller { }
internal struct jpeg_d_coef_controller { }
internal struct jpeg_d_post_controller { }
internal struct jpeg_input_controller { }
internal struct jpeg_marker_reader { }
internal struct jpeg_entropy_decoder { }
internal struct jpeg_inverse_dct { }
internal struct jpeg_upsampler { }
internal struct jpeg_color_deconverter { }
internal struct jpeg_color_quantizer { }
internal struct jvirt_barray_control { }

namespace Dalledor.OpenVINO.Native;

/// <summary>
/// Element precisions of the inference engine C API. The names are those the network XML uses in
/// its precision attributes.
/// </summary>
internal enum precision_e
{
    UNSPECIFIED = 255,
    MIXED = 0,
    FP32 = 10,
    FP16 = 11,
    Q78 = 20,
    I16 = 30,
    U8 = 40,
    I8 = 50,
    U16 = 60,
    I32 = 70,
    I64 = 72,
    U64 = 73,
    BIN = 71,
    CUSTOM = 80,
}

namespace Dalledor.OpenVINO;

/// <summary>
/// Element precision of a blob or a network port; the values are those of the C API's precision_e,
/// so the two convert by a plain cast.
/// </summary>
public enum Precision
{
    Unspecified = 255,
    Mixed = 0,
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
    Bin = 71,
    Custom = 80,
}

namespace Dalledor.OpenVINO.Native;

/// <summary>
/// Data layouts of the inference engine C API; the values are those of <see cref="Layout"/>.
/// </summary>
internal enum layout_e
{
    ANY = 0,
    NCHW = 1,
    NHWC = 2,
    NCDHW = 3,
    NDHWC = 4,
    OIHW = 64,
    SCALAR = 95,
    C = 96,
    CHW = 128,
    HW = 192,
    NC = 193,
    CN = 194,
    BLOCKED = 200,
}

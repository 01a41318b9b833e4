namespace Dalledor.OpenVINO;

/// <summary>
/// Layout holds values that describe physical data layout and interpretation.
/// </summary>
public enum Layout
{
    /// <summary>
    /// "Don't care" layout. Fully delegates layout definition to a particular inference device.
    /// </summary>
    Any = 0,

    /// <summary>
    /// Classic 4D planar layout.
    /// </summary>
    /// <remarks>
    /// First dimension is N, second dimension is C, third dimension is H, and fourth dimension is W.
    /// </remarks>
    NCHW = 1,
    /// <summary>
    /// 4D interleaved layout.
    /// </summary>
    /// <remarks>
    /// First dimension is N, second dimension is H, third dimension is W, and fourth dimension is C.
    /// </remarks>
    NHWC = 2,
    /// <summary>
    /// 5D planar layout.
    /// </summary>
    /// <remarks>
    /// First dimension is N, second dimension is C, third dimension is D, fourth dimension is H, and fifth dimension is W.
    /// </remarks>
    NCDHW = 3,
    /// <summary>
    /// 5D interleaved layout.
    /// </summary>
    /// <remarks>
    /// First dimension is N, second dimension is D, third dimension is H, fourth dimension is W, and fifth dimension is C.
    /// </remarks>
    NDHWC = 4,
    /// <summary>
    /// Constant. 4D planar layout.
    /// </summary>
    /// <remarks>
    /// First dimension is O, second dimension is I, third dimension is H, and fourth dimension is W.
    /// </remarks>
    OIHW = 64,
    /// <summary>
    /// Scalar. No dimensions at all.
    /// </summary>
    Scalar = 95,
    /// <summary>
    /// Flat 1D layout.
    /// </summary>
    /// <remarks>
    /// First dimension is C.
    /// </remarks>
    C = 96,
    /// <summary>
    /// 3D planar layout.
    /// </summary>
    /// <remarks>
    /// First dimension is C, second dimension is H, and third dimension is W.
    /// </remarks>
    CHW = 128,
    /// <summary>
    /// 2D layout.
    /// </summary>
    /// <remarks>
    /// First dimension is H, and second dimension is W.
    /// </remarks>
    HW = 192,
    /// <summary>
    /// 2D data. e.g. matrix.
    /// </summary>
    /// <remarks>
    /// First dimension is N, and second dimension is C.
    /// </remarks>
    NC = 193,
    /// <summary>
    /// Maps to NC.
    /// </summary>
    /// <remarks>
    /// First dimension is C, and second dimension is N.
    /// </remarks>
    CN = 194,
    /// <summary>
    /// A blocked layout with arbitrary number of dimensions.
    /// </summary>
    Blocked = 200
}

/*
 * Outcome codes for a transform: Success is zero, and the five other values name other outcomes,
 * such as an unsupported format.
 */
namespace Dalledor.IPL;

public enum ImageTransformResult
{
    Success = 0,

    NoTransformRequired = 1,

    FormatNotSupported = 2,

    TransformWouldResultInEmptyImage = 3,

    InvalidConfiguration = 4,

    UnableToAllocateTarget = 5,
}

/*
 * Public DCT algorithm choice, ordered like J_DCT_METHOD so values line up.
 */
namespace Dalledor.Imaging.Jpeg;

public enum DctMethod
{
    IntegerSlow,
    IntegerFast,
    Float
}

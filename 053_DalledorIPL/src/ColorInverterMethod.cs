/*
 * Color inversion choices: Auto, Default, or SSE2 and AVX2 instruction-set variants.
 */
namespace Dalledor.IPL;

public enum ColorInverterMethod
{
    Auto = 0,
    Default = 1,
    Sse2 = 2,
    Avx2 = 3,
}

/*
 * Lists two recognition sources with fixed numeric values zero and one.
 */
namespace Recar2.Algorithms
{
    public enum RecognitionSource
    {
        RecogStencilAlg = 0,
        LPRNet = 1
    }
}

/*
 * Selects one of two image provider modes: Live or Buffer.
 */
namespace Recar2.Algorithms.UI;

internal enum ImageProviderMode
{
    Live,
    Buffer
}

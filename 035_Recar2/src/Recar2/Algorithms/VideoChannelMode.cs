/*
 * Three video channel modes with implicit values 0, 1 and 2.
 */
namespace Recar2.Algorithms
{
    public enum VideoChannelMode
    {
        SlowSpeed,

        FastSpeed,

        Tablet,
    }
}

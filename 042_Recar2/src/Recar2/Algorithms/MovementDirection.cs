using Dalledor;
#if WITH_IPL
using Dalledor.Imaging;
#endif

#if !WITH_IPL
#endif

namespace Recar2.Algorithms
{
    /// <summary>
    /// Direction of vehicle movement
    /// </summary>
    public enum MovementDirection : byte
    {
        /// <summary>
        /// Not defined
        /// </summary>
        Undefined = 0,
        /// <summary>
        /// Up
        /// </summary>
        Up = 1,
        /// <summary>
        /// Down
        /// </summary>
        Down = 2
    }
}

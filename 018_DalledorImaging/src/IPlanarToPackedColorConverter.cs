using System;

namespace Dalledor.Imaging
{
    /// <summary>
    /// Interface for color conversion from one planar color format to one packed color format.
    /// </summary>
    public interface IPlanarToPackedColorConverter : IToPackedColorConverter
    {
    }
}

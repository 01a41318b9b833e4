using System;

namespace Dalledor.Imaging
{
    /// <summary>
    /// Interface for color conversion from one packed color format to one planar color format.
    /// </summary>
    public interface IPackedToPlanarColorConverter : IColorConverter
    {
    }
}

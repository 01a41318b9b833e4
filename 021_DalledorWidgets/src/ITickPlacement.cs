/*
 * Produces TrackTick values for a decimal minimum-to-maximum range at a given int width.
 */
using System.Collections.Generic;




namespace Dalledor.Widgets
{
    public interface ITickPlacement
    {
        IEnumerable<TrackTick> GetTicks(decimal minimum, decimal maximum, int width);
    }
}

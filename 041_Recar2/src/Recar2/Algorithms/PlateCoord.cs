/*
 * Maps a stencil's plate rectangle into image coordinates. An AffinityTransformer is built from
 * the stencil's symbol boxes and the detected symbols' bounds, each taken in its own array order.
 * It is then applied to the four plate corners in the order left-top, right-top, right-bottom,
 * left-bottom.
 */
using System.Linq;
using Dalledor.IPL.Algorithms;
using Dalledor.Primitives;

namespace Recar2.Algorithms
{
    internal static class PlateCoord
    {
        /// <summary>Применить Transform на каждую точку</summary>
        public static Point[] GetPlateBounds(PlateStencil stencil, Symbol[] symbols)
        {
            AffinityTransformer transformer = new AffinityTransformer(
                stencil.Symbols.Select(s => s.Bounded).ToArray(),
                symbols.Select(s => s.Bounds).ToArray());
            return transformer.Transform(stencil.Plate.ToPoints());
        }


        private static PointF[] ToPoints(this StencilPlate plate)
        {
            return new[]
            {
                new PointF((float)plate.Left, (float)plate.Top),
                new PointF((float)plate.Right, (float)plate.Top),
                new PointF((float)plate.Right, (float)plate.Bottom),
                new PointF((float)plate.Left, (float)plate.Bottom),
            };
        }
    }
}

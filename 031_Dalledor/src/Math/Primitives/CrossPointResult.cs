/*
 * Immutable pair of a flag, hasCross, and a point, crossPoint, both set only by the constructor.
 */
using System;

namespace Dalledor.Math.Primitives
{
    public readonly struct CrossPointResult
    {
        public readonly AlgPoint2F crossPoint;
        public readonly bool hasCross;

        public CrossPointResult(bool hasCross, AlgPoint2F crossPoint)
        {
            this.hasCross = hasCross;
            this.crossPoint = crossPoint;
        }
    }
}

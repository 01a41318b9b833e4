/*
 * Holds one target pixel's source byte offset, its target coordinates and four bilinear weights,
 * with a comparer that orders positions by SourceOffset.
 */
using Dalledor.Primitives;

namespace Dalledor.IPL;

internal readonly struct Position {

    public static IComparer<Position> SourceOffsetComparer { get; } = new PositionSourceOffsetComparerImpl();

    public Position (int sourceOffset, int targetX, int targetY, ushort slt, ushort srt, ushort slb, ushort srb) {
        SourceOffset = sourceOffset;
        TargetX = targetX;
        TargetY = targetY;
        SLT = slt;
        SRT = srt;
        SLB = slb;
        SRB = srb;
    }

    public Position (int sourceOffset, Point target, ushort slt, ushort srt, ushort slb, ushort srb) {
        SourceOffset = sourceOffset;
        TargetX = target.X;
        TargetY = target.Y;
        SLT = slt;
        SRT = srt;
        SLB = slb;
        SRB = srb;
    }

    public readonly int SourceOffset;

    public readonly int TargetX;
    public readonly int TargetY;

    /// <summary>
    /// The four weights are fixed-point values set by the spatial transformer: SLT gets (1 - right)
    /// * (1 - bottom), SRT gets right * (1 - bottom), SLB gets (1 - right) * bottom and SRB gets
    /// right * bottom.
    /// </summary>
    public readonly ushort SLT;
    public readonly ushort SRT;
    public readonly ushort SLB;
    public readonly ushort SRB;

    private sealed class PositionSourceOffsetComparerImpl : IComparer<Position> {
        public int Compare (Position x, Position y) => x.SourceOffset - y.SourceOffset;
    }

}

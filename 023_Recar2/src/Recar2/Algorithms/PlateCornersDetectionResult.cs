using System;
using System.Collections.Generic;
using System.Linq;

namespace Recar2.Algorithms;

using Dalledor;
using Dalledor.Primitives;
using Dalledor.Verify;

/// <summary>
/// The struct for storing the results of plate localizing, as well as the calculation of statistics.
/// </summary>
public struct PlateCornersDetectionResult
{
    /// <summary>
    /// Constructs a new instance of <see cref="PlateCornersDetectionResult"/>.
    /// </summary>
    /// <remarks>
    /// Tuple contains two integer arrays - the first one contains abscissas, the second one contains ordinates. 
    /// <see cref="Coords"/> should contain the coordinates x1, x2, x3, x4 and y1, y2, y3, y4. 
    /// Vertices sequence is top-left, top-right, bottom-right, bottom-left beginning from respective axes.
    /// </remarks>
    /// <param name="coords">Tuple of plate corners abscissas and ordinates respectively.</param>
    /// <param name="plateStencilType">Plate stencil type.</param>
    /// <param name="confidence">Predict confidence.</param>
    /// <param name="bounds">Detection result bounds.</param>
    /// <param name="localizationZone">Car region.</param>
    /// <param name="localizationZoneConfidence">Confidence of the car region.</param>
    /// <exception cref="ArgumentException">
    /// Tuple of coordinates contains an array which is default;
    /// -or- arithmetic length of coordinates arrays are not equal.
    /// </exception>
    public PlateCornersDetectionResult(
        (int[] Abscissas, int[] Ordinates) coords, 
        Rectangle bounds, 
        PlateStencilType plateStencilType, 
        float confidence,
        Rectangle localizationZone,
        float localizationZoneConfidence)
    {
        // Both arrays must be present and of equal length. Each index pairs one abscissa with one
        // ordinate to form a point.
        Argument.IsNotDefault(coords, nameof(coords));
        Argument.IsTrue(coords.Abscissas.Length == coords.Ordinates.Length, nameof(coords));

        LocalizationZone = localizationZone;
        LocalizationZoneConfidence = localizationZoneConfidence;

        Coords = coords;
        PlateStencilType = plateStencilType;
        Confidence = confidence;
        Bounds = bounds;

        (var xs, var ys) = coords;
        // Points follows the order of Coords: top-left, top-right, bottom-right, bottom-left.
        var pointsBuffer = new Point[xs.Length];

        for (int i = 0; i < pointsBuffer.Length; ++i)
        {
            pointsBuffer[i] = new(xs[i], ys[i]);
        }

        Points = pointsBuffer;
    }

    /// <summary>
    /// Converts detection result to <see cref="PlateCornersDetectionResult"/> with application.
    /// </summary>
    /// <param name="xtl">Top-Left corner X position.</param>
    /// <param name="ytl">Top-Left corner Y position.</param>
    /// <param name="xtr">Top-Right corner X position.</param>
    /// <param name="ytr">Top-Right corner Y position.</param>
    /// <param name="xbr">Bottom-Right corner X position.</param>
    /// <param name="ybr">Bottom-Right corner Y position.</param>
    /// <param name="xbl">Bottom-Left corner X position.</param>
    /// <param name="ybl">Bottom-Left corner Y position.</param>
    /// <param name="conf">Detection result confidence.</param>
    /// <param name="classId">Detected plate color profile.</param>
    /// <returns>
    /// New instance of <see cref="PlateCornersDetectionResult"/> class or 
    /// <see langword="default"/> in case of zero width or height.
    /// </returns>
    public static PlateCornersDetectionResult? Convert(
        int xtl, int ytl, 
        int xtr, int ytr, 
        int xbr, int ybr, 
        int xbl, int ybl, 
        float conf, int classId)
    {
        // Coords keeps the same corner order that Mean later reads back through Points indices
        // 0..3.
        var coords = (new[] { xtl, xtr, xbr, xbl }, new[] { ytl, ytr, ybr, ybl });

        var arr =new[] { new Point(xtl, ytl), new Point(xtr, ytr), new Point(xbr, ybr), new Point(xbl, ybl) };
        var xMax = arr.Max(p => p.X);
        var xMin = arr.Min(p => p.X);
        var yMax = arr.Max(p => p.Y);
        var yMin = arr.Min(p => p.Y);
        // Degenerate quads, where all corners share an X or a Y, give null instead of a zero-sized
        // Bounds.
        if (xMax == xMin || yMax == yMin)
        {
            return default;
        }
        // Bounds is the axis-aligned box around the four corners. Example: corners
        // (10,5),(50,8),(48,20),(12,18) give X=10, Y=5, W=40, H=15.
        var bounds = new Rectangle(xMin,yMin, xMax - xMin,yMax - yMin);

        // Results built here carry no localisation zone: Rectangle.Empty and confidence 0.
        return new(coords, bounds, (PlateStencilType)classId, conf, Rectangle.Empty, default);
    }

    /// <summary>
    /// Calculates the arithmetic mean from <see cref="Coords"/>, <see cref="PlateStencilType"/> and <see cref="Confidence"/>. 
    /// </summary>
    /// <param name="results">Sequence of results.</param>
    public static PlateCornersDetectionResult? Mean(IReadOnlyList<PlateCornersDetectionResult> results)
    {
        // Every result must have at least four points in corner order, because indices 0..3 are
        // read directly.
        float mean_xtl = default, mean_xtr = default, mean_xbr = default, mean_xbl = default;
        float mean_ytl = default, mean_ytr = default, mean_ybr = default, mean_ybl = default;
        float mean_conf = default, mean_class = default;

        foreach (var result in results)
        {
            var points = result.Points.ToArray();
            mean_xtl += points[0].X;
            mean_ytl += points[0].Y;

            mean_xtr += points[1].X;
            mean_ytr += points[1].Y;

            mean_xbr += points[2].X;
            mean_ybr += points[2].Y;

            mean_xbl += points[3].X;
            mean_ybl += points[3].Y;

            mean_conf += result.Confidence;
            // The stencil type is averaged numerically and then rounded. Example: types 1, 1, 2
            // average to 1.33, which becomes 1.
            mean_class += (int)result.PlateStencilType;
        }

        // With an empty list the division gives NaN, so the rounded coordinates that follow are
        // not meaningful.
        mean_xtl /= results.Count;
        mean_ytl /= results.Count;
        mean_xtr /= results.Count;
        mean_ytr /= results.Count;
        mean_xbr /= results.Count;
        mean_ybr /= results.Count;
        mean_xbl /= results.Count;
        mean_ybl /= results.Count;
        mean_conf /= results.Count;
        mean_class /= results.Count;

        // Rounding and Convert may still return null if the averaged corners collapse to a line.
        return Convert((int)Math.Round(mean_xtl), (int)Math.Round(mean_ytl),
                       (int)Math.Round(mean_xtr), (int)Math.Round(mean_ytr),
                       (int)Math.Round(mean_xbr), (int)Math.Round(mean_ybr),
                       (int)Math.Round(mean_xbl), (int)Math.Round(mean_ybl),
                       mean_conf, (int)Math.Round(mean_class));
    }

    /// <summary>
    /// Car region.
    /// </summary>
    public Rectangle LocalizationZone { get; }

    /// <summary>
    /// Confidence of the car region.
    /// </summary>
    public float LocalizationZoneConfidence { get; }

    /// <summary>
    /// Type of plate stencil.
    /// </summary>
    public PlateStencilType PlateStencilType { get; }

    /// <summary>
    /// Confidence of predict.
    /// </summary>
    public float Confidence { get; }

    /// <summary>
    /// Bounds of plate.
    /// </summary>
    public Rectangle Bounds { get; }

    /// <summary>
    /// Enumerable of plate corner points.
    /// </summary>
    public IReadOnlyCollection<Point> Points { get; }

    /// <summary>
    /// Double tuple of plate corners coordinates.
    /// </summary>
    /// <value>The first array contains abscissas, the second one contains ordinates.</value>
    public (int[] Abscissas, int[] Ordinates) Coords { get; }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Equality compares only stencil type, confidence and Bounds. Corner points and the
        // localisation zone are ignored.
        if (obj is PlateCornersDetectionResult other)
            if (PlateStencilType == other.PlateStencilType)
                if (Confidence == other.Confidence)
                    return EqualityComparer<Rectangle>.Default.Equals(Bounds, other.Bounds);
        return false;
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        var hashCode = -583321048;
        
        hashCode = hashCode * -1521134295 + PlateStencilType.GetHashCode();
        hashCode = hashCode * -1521134295 + Confidence.GetHashCode();
        hashCode = hashCode * -1521134295 + EqualityComparer<Rectangle>.Default.GetHashCode(Bounds);
        return hashCode;
    }

    public static bool operator ==(PlateCornersDetectionResult left, PlateCornersDetectionResult right)
    {
        return left.Equals(right);
    }

    public static bool operator !=(PlateCornersDetectionResult left, PlateCornersDetectionResult right)
    {
        return !(left == right);
    }
}

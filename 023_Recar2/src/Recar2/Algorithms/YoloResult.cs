using Dalledor;
using Dalledor.Primitives;

namespace Recar2.Algorithms;

/// <summary>
/// Result of yolo-like model inference.
/// </summary>
public class YoloResult
{
    /// <summary>
    /// Constructs the new <see cref="YoloResult"/> instance.
    /// </summary>
    /// <param name="x">X coordinate of predicted box.</param>
    /// <param name="y">Y coordinate of predicted box.</param>
    /// <param name="w">Width of predicted box.</param>
    /// <param name="h">Height of predicted box.</param>
    /// <param name="class">Detected class.</param>
    /// <param name="conf">Confidence of detected class.</param>
    /// <param name="wScale">Width scale.</param>
    /// <param name="hScale">Height scale.</param>
    /// <param name="roi">Original image Rectangle definition.</param>
    public YoloResult(float x, float y, float w, float h, int @class, float conf, float wScale, float hScale, Rectangle roi)
    {
        Confidence = conf;
        Class = @class;

        // Converts a centre/size box from input-tensor pixels to image pixels and offsets it by
        // the roi origin. Example: x=208, w=52, wScale=2, roi X=0 gives XMin=364 and XMax=468.
        XMin = roi.X + (int)((x - w / 2) * wScale);
        YMin = roi.Y + (int)((y - h / 2) * hScale);
        // XMax is derived from the truncated XMin, so truncation error does not accumulate in the
        // width.
        XMax = (int)(XMin + w * wScale);
        YMax = (int)(YMin + h * hScale);

        Bounds = new Rectangle(XMin, YMin, XMax - XMin, YMax - YMin);
    }

    /// <summary>
    /// Xtl position.
    /// </summary>
    public int XMin { get; }

    /// <summary>
    /// Ytl position.
    /// </summary>
    public int YMin { get; }

    /// <summary>
    /// Xbr position.
    /// </summary>
    public int XMax { get; }

    /// <summary>
    /// Ybr position.
    /// </summary>
    public int YMax { get; }

    /// <summary>
    /// Bounds of plate.
    /// </summary>
    public Rectangle Bounds { get; }

    /// <summary>
    /// The detected confidence.
    /// </summary>
    public float Confidence { get; internal set; }

    /// <summary>
    /// The detected class.
    /// </summary>
    public int Class { get; }


    /// <summary>
    /// Returns a <see cref="string"/> that represents the current <see cref="YoloResult"/>.
    /// </summary>
    /// <returns>A <see cref="string"/> that represents the current <see cref="YoloResult"/>.</returns>
    public override string ToString()
    {
        return $"{{Postition={Bounds}, Class={Class}, Confidence={Confidence}}}";
    }
}

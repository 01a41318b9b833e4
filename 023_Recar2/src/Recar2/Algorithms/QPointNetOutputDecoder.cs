/*
 * Decodes a plate-corner network output into a corner detection. The first eight floats are
 * normalized corner coordinates, and the rest are class scores turned into probabilities by
 * softmax. The most probable class and its probability become the stencil type and the confidence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Dalledor;
using Dalledor.OpenVINO;
using Dalledor.Primitives;
using Dalledor.Verify;

namespace Recar2.Algorithms;

public class QPointNetOutputDecoder
{
    private readonly float[] _values;
    private float[] _classes;
    private float[] _coordinates;

    public QPointNetOutputDecoder(Blob output)
    {
        Argument.IsNotNull(output, nameof(output));
        Argument.IsFalse(output.IsDisposed, nameof(output), "Specified blob is disposed.");

        Output = output;
        
        var dims = output.GetDimensions();
        var dim0 = dims.Dimension0;
        var dim1 = dims.Dimension1;

        // The buffer size comes from the first two blob dimensions. Decoding needs more than eight
        // values, or the class list is empty and Max throws.
        _values = new float[dim0 * dim1];
    }

    [NotNull]
    private Blob Output { get; }

    private void CreateManaged()
    {
        var buffer = Output.GetBuffer();
        Marshal.Copy(buffer, _values, 0, _values.Length);
    }

    public PlateCornersDetectionResult? Decode(Rectangle roi)
    {
        CreateManaged();
        _classes = new List<float>(_values).GetRange(8, _values.Length - 8).ToArray();
        _coordinates = new List<float>(_values).GetRange(0, 8).ToArray();
        BlobExtensions.SoftmaxUnsafe(_classes);

        // Scales a normalized value into the region and truncates it: with roi X 100 and width
        // 200, a value of 0.25 gives 100 + 50 = 150.
        var x1 = roi.X + (int)(_values[0] * roi.Width);
        var y1 = roi.Y + (int)(_values[1] * roi.Height);

        var x2 = roi.X + (int)(_values[2] * roi.Width);
        var y2 = roi.Y + (int)(_values[3] * roi.Height);

        var x3 = roi.X + (int)(_values[4] * roi.Width);
        var y3 = roi.Y + (int)(_values[5] * roi.Height);

        var x4 = roi.X + (int)(_values[6] * roi.Width);
        var y4 = roi.Y + (int)(_values[7] * roi.Height);

        var maxVal = _classes.Max();
        var index = Array.IndexOf(_classes, maxVal);

        // Points are passed in top-left, top-right, bottom-right, bottom-left order, and Convert
        // returns null when the corners share a single x or a single y.
        return PlateCornersDetectionResult.Convert(x1, y1, x2, y2, x3, y3, x4, y4, maxVal, index);
    }
}

/*
 * Decodes several YOLO output layers into one box list. Blobs and their parameters are kept in
 * parallel lists matched by index, and each layer is decoded by a fresh single-layer decoder with
 * its own suppression. Suppression then runs again over the merged boxes, so overlaps between
 * layers are removed.
 */
using System.Collections.Generic;
using Dalledor;
using Dalledor.OpenVINO;
using Dalledor.Primitives;
using Dalledor.Verify;

namespace Recar2.Algorithms;

public class YoloOutputsDecoder
{
    /// <summary>
    /// Starts with no layers, so Decode returns an empty list until AppendLayer is called.
    /// </summary>
    public YoloOutputsDecoder()
    {
        _boxes = new List<YoloResult>();
        
        Outputs = new List<Blob>();
        Parameters = new List<YoloOutputParameters>();
    }

    public YoloOutputsDecoder(Blob output, YoloOutputParameters parameters)
    {
        _boxes = new List<YoloResult>();

        Outputs = new List<Blob>();
        Parameters = new List<YoloOutputParameters>();
        
        Outputs.Add(output); 
        Parameters.Add(parameters);
    }

    private readonly List<YoloResult> _boxes;

    [NotNull]
    private List<Blob> Outputs { get; }

    [NotNull]
    private List<YoloOutputParameters> Parameters { get; }

    /// <summary>
    /// Returns this instance so further layers can be chained after the first.
    /// </summary>
    public YoloOutputsDecoder AppendLayer(Blob output, YoloOutputParameters region)
    {
        Outputs.Add(output);
        Parameters.Add(region);

        return this;
    }

    public IReadOnlyList<YoloResult> Decode(Size inputTensorSize, Rectangle roi, float CONFIDENCE_THRESH, float IOU_THRESH)
    {
        
        _boxes.Clear();

        for (var i = 0; i < Outputs.Count; i++)
        {
            var dec = new YoloOutputDecoder(Outputs[i], Parameters[i]);
            _boxes.AddRange(dec.Decode(inputTensorSize, roi, CONFIDENCE_THRESH, IOU_THRESH));
        }

        YoloOutputDecoder.RemoveWeakBoxes(_boxes, CONFIDENCE_THRESH, IOU_THRESH);

        // _boxes is cleared at the start of each Decode call, so it holds only this call's detections.
        return _boxes;
    }
}

/*
 * Turns one YOLO-style output layer into scored boxes in image coordinates. RestoreBoxes walks
 * every grid cell and anchor and appends a box for each class whose objectness-weighted
 * probability reaches the threshold, adding to a list the decoder owns. RemoveWeakBoxes then
 * applies greedy non-maximum suppression to that list. Decode runs the two in that order and
 * returns the list itself.
 */
namespace Recar2.Algorithms;

using System;
using System.Collections.Generic;
using Dalledor;
using Dalledor.OpenVINO;
using Dalledor.Primitives;
using Dalledor.Verify;

/// <summary>
/// Decoder for YOLO-like network output layer.
/// </summary>
public class YoloOutputDecoder
{
    /// <summary>
    /// Constructs and initializes a new <see cref="YoloOutputDecoder"/> object.
    /// </summary>
    /// <param name="output">Prediction tensor.</param>
    /// <param name="parameters">The specified <see cref="YoloOutputParameters"/></param>
    public YoloOutputDecoder(Blob output, YoloOutputParameters parameters)
    {
        _boxes = new List<YoloResult>();

        var dims = output.GetDimensions();
        // The third dimension is taken as the side of a square grid, so the cells number side
        // squared.
        _outBlobH = dims.Dimension2;
        _sideSize = _outBlobH;
        _sqSize = _outBlobH * _outBlobH;

        Output = output;
        Parameters = parameters;
    }

    private readonly List<YoloResult> _boxes;
    private readonly int _outBlobH;
    private readonly int _sideSize;
    private readonly int _sqSize;


    [NotNull]
    private Blob Output { get; }

    [NotNull]
    private YoloOutputParameters Parameters { get; }

    
    private static int EntryIndex(int side, int lcoords, int lclasses, int location, int entry)
    {
        var n = location / (side * side);
        var loc = location % (side * side);
        // Each anchor owns coords + classes + 1 planes of side*side values. Example: side 13,
        // coords 4, classes 1, anchor 1, cell 5 and entry 4 give 1*169*6 + 4*169 + 5 = 1695.
        return n * side * side * (lcoords + lclasses + 1) + entry * side * side + loc;
    }

    private static float IntersectionOverUnion(YoloResult box1, YoloResult box2)
    {
        var w = Math.Min(box1.XMax, box2.XMax) - Math.Max(box1.XMin, box2.XMin);
        var h = Math.Min(box1.YMax, box2.YMax) - Math.Max(box1.YMin, box2.YMin);
        var intersection = w < 0 || h < 0 ? 0f : w * h;

        double area1 = (box1.YMax - box1.YMin) * (box1.XMax - box1.XMin);
        double area2 = (box2.YMax - box2.YMin) * (box2.XMax - box2.XMin);
        // Example: boxes spanning 0..10 and 5..15 on both axes overlap by 25, each has area 100,
        // so the union is 175 and the IoU is about 0.14.
        var union = area1 + area2 - intersection;
        
        return intersection / (float)union;
    }

    private unsafe void RestoreBoxes(Size inputTensorSize, Rectangle roi, float CONFIDENCE_THRESH)
    {
        var blobPtr = (float*)Output.GetReadOnlyBuffer();
        var parameters = Parameters;

        for (var i = 0; i < _sqSize; i++)
        {
            var row = i / _sideSize;
            var col = i % _sideSize;

            for (var n = 0; n < parameters.Num; n++)
            {
                var obj_index = EntryIndex(_sideSize, parameters.Coords, parameters.Classes, n * _sqSize + i, parameters.Coords);
                var box_index = EntryIndex(_sideSize, parameters.Coords, parameters.Classes, n * _sqSize + i, 0);

                var objectIndex = *(blobPtr + obj_index);
                // Cells with low objectness are skipped before any box or class value is read.
                if (objectIndex < CONFIDENCE_THRESH)
                {
                    continue;
                }

                // The centre is the cell position plus the offset, scaled to tensor pixels: side
                // 13, input width 416, column 6 and offset 0.5 give 6.5 / 13 * 416 = 208.
                var x = (col + *(blobPtr + (box_index + 0 * _sqSize))) / _sideSize * inputTensorSize.Width;
                var y = (row + *(blobPtr + (box_index + 1 * _sqSize))) / _sideSize * inputTensorSize.Height;

                // Anchors holds a width and height pair for each anchor, so it needs at least 2 *
                // Num entries.
                var height = (float)(Math.Exp(*(blobPtr + (box_index + 3 * _sqSize))) * parameters.Anchors[2 * n + 1]);
                var width = (float)(Math.Exp(*(blobPtr + (box_index + 2 * _sqSize))) * parameters.Anchors[2 * n]);

                for (var j = 0; j < parameters.Classes; j++)
                {
                    var class_index = EntryIndex(_sideSize, parameters.Coords, parameters.Classes, n * _sqSize + i, parameters.Coords + 1 + j);
                    var prob = objectIndex * *(blobPtr + class_index);
                    
                    if (prob < CONFIDENCE_THRESH)
                    {
                        continue;
                    }

                    var hScale = (float)roi.Height / inputTensorSize.Height;
                    var wScale = (float)roi.Width / inputTensorSize.Width;
                    // One box is added for each passing class, so one anchor can yield several
                    // boxes; the scales map tensor pixels into the roi.
                    _boxes.Add(new(x, y, width, height, j, prob, wScale, hScale, roi));
                }
            }
        }
    }

    internal static void RemoveWeakBoxes(List<YoloResult> boxes, float CONFIDENCE_THRESH, float IOU_THRESH)
    {
        // Sorting by descending confidence means each kept box suppresses only weaker ones.
        boxes.Sort((x, y) => -x.Confidence.CompareTo(y.Confidence));

        for (var i = 0; i < boxes.Count; i++)
        {
            if (boxes[i].Confidence == 0)
            {
                continue;
            }

            for (var j = i + 1; j < boxes.Count; j++)
            {
                // Class is not compared, so overlapping boxes of different classes also suppress
                // each other.
                if (IntersectionOverUnion(boxes[i], boxes[j]) >= IOU_THRESH)
                {
                    boxes[j].Confidence = 0;
                }
            }
        }

        // Suppressed boxes had their confidence set to zero, so they drop here whenever the
        // threshold is above zero.
        boxes.RemoveAll(x => x.Confidence < CONFIDENCE_THRESH);
    }

    /// <summary>
    /// Detects and filtres objecs by boxes.
    /// </summary>
    /// <param name="inputTensorSize">Prediction tensor size.</param>
    /// <param name="roi">Original image Rectangle definition.</param>
    /// <param name="CONFIDENCE_THRESH">Detection confidence threshold.</param>
    /// <param name="IOU_THRESH">Intersection over union.</param>
    /// <returns>Enumerable of YOLO-like model detections.</returns>
    public IReadOnlyList<YoloResult> Decode(Size inputTensorSize, Rectangle roi, float CONFIDENCE_THRESH, float IOU_THRESH)
    {
        RestoreBoxes(inputTensorSize, roi, CONFIDENCE_THRESH);
        RemoveWeakBoxes(_boxes, CONFIDENCE_THRESH, IOU_THRESH);

        // Returns the decoder's own list, not a copy.
        return _boxes;
    }
}

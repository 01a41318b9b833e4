/*
 * Turns one YOLO region output blob into detected boxes. Decode runs three steps in order: FetchX
 * copies the blob from channel-major to position-major order into _values; RestoreBoxes builds one
 * box per grid cell, anchor and class; EliminateWeakBoxes suppresses overlapping boxes. The boxes
 * at confidence 0.5 or above are then returned as a new array. The working arrays are allocated
 * once in the constructor and overwritten by each Decode.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Dalledor.Primitives;

namespace Dalledor.OpenVINO
{
    public class YoloOutputDecoder
    {
        private readonly BoundingBox[] _boxes;
        private readonly float[] _values;
        private readonly int _outBlobC;
        private readonly int _outBlobH;
        private readonly int _outBlobW;
        private readonly int _sideSize;
        private readonly int _mapSize;

        public YoloOutputDecoder(Blob output, YoloOutputParameters parameters)
        {
            Verify.Argument.IsNotNull(output, nameof(output));
            Verify.Argument.IsFalse(output.IsDisposed, nameof(output), "Specified blob is disposed.");
            Verify.Argument.IsNotNull(parameters, nameof(parameters));

            Output = output;
            Parameters = parameters;


            // Dimension1 to Dimension3 are read as channels, height and width. The grid side is
            // taken from the height, giving side × side cells.
            Dimensions outputDimensions = output.GetDimensions();
            _outBlobC = outputDimensions.Dimension1;
            _outBlobH = outputDimensions.Dimension2;
            _outBlobW = outputDimensions.Dimension3;

            _sideSize   = _outBlobH;
            _mapSize    = _sideSize * _sideSize;

            _values = new float[_outBlobC * _outBlobH * _outBlobW];
            // One slot per cell, anchor and class: 13 × 13 cells with 3 anchors and 80 classes
            // give 40560 boxes.
            _boxes = new BoundingBox[_mapSize * parameters.Num * parameters.Classes];
        }

        private Blob Output { get; }
        private YoloOutputParameters Parameters { get; }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static float LogisticActivate(float x) => 1 / (1 + (float)System.Math.Exp(-x));

        /// <summary>
        /// Orders by descending confidence, so the strongest boxes come first after sorting.
        /// </summary>
        private static int CompareBoundingBoxByConfidence(BoundingBox a, BoundingBox b) =>
            a.Confidence > b.Confidence ? -1 : a.Confidence == b.Confidence ? 0 : 1;

        /// <summary>
        /// Works on integer corners, and disjoint boxes give 0. For [0,10]×[0,10] and
        /// [5,15]×[0,10], the overlap is 5 × 10 = 50 and the union is 100 + 100 − 50 = 150, so the
        /// result is about 0.33.
        /// </summary>
        private static float IntersectionOverUnion(BoundingBox x, BoundingBox y)
        {
            int w = System.Math.Min(x.XMax, y.XMax) - System.Math.Max(x.XMin, y.XMin);
            int h = System.Math.Min(x.YMax, y.YMax) - System.Math.Max(x.YMin, y.YMin);
            if (w < 0 || h < 0)
                return 0;

            int intersectionArea    = w * h;
            int anchorArea          = (x.YMax - x.YMin) * (x.XMax - x.XMin);
            int xsamArea            = (y.YMax - y.YMin) * (y.XMax - y.XMin);
            int unionArea           = anchorArea + xsamArea - intersectionArea;

            return intersectionArea / (float)unionArea;
        }

        /// <summary>
        /// Rewrites CHW data as HWC so each cell's channels are contiguous: channel c at (h, w)
        /// moves to h·W·C + w·C + c. The index parameter skips whole C·H·W images in the buffer;
        /// Decode uses the first image.
        /// </summary>
        private unsafe void FetchX(int index = 0)
        {
            float* @in = (float*)Output.GetReadOnlyBuffer();

            @in += index * _outBlobC * _outBlobH * _outBlobW;

            for (int c = 0; c < _outBlobC; c++)
                for (int h = 0; h < _outBlobH; h++)
                    for (int w = 0; w < _outBlobW; w++)
                        _values[h * _outBlobW * _outBlobC + w * _outBlobC + c] = @in[c * _outBlobW * _outBlobH + h * _outBlobW + w];
        }

        private void RestoreBoxes(Rectangle roi)
        {
            float[] anchors = Parameters.Anchors;

            for (int mapIndex = 0; mapIndex < _mapSize; mapIndex++)
            {
                int h = mapIndex / _sideSize;
                int w = mapIndex % _sideSize;

                for (int n = 0; n < Parameters.Num; n++)
                {
                    int numIndex = mapIndex * Parameters.Num + n;
                    // Each anchor's record is x, y, w, h, objectness, then the class scores. With
                    // 80 classes and 3 anchors, cell 15 and anchor 1 start at (15·3 + 1)·85 =
                    // 3910.
                    int objectIndex = numIndex * (Parameters.Classes + 5);

                    int scaleIndex = objectIndex + 4;
                    int classesIndex = objectIndex + 5;

                    // Objectness is used without activation and is zeroed below 0.5, so every
                    // class probability of a weak anchor becomes 0.
                    float confidence = _values[scaleIndex];
                    if (confidence < 0.5f)
                        confidence = 0;

                    // Centers add the sigmoid offset to the cell index. Sizes scale the anchor by
                    // exp of the raw value. Both are divided by the grid size, which gives
                    // fractions of the image.
                    float x = (w + LogisticActivate(_values[objectIndex + 0])) / _outBlobW;
                    float y = (h + LogisticActivate(_values[objectIndex + 1])) / _outBlobH;
                    float width = (float)System.Math.Exp(_values[objectIndex + 2]) * anchors[2 * n] / _outBlobW;
                    float height = (float)System.Math.Exp(_values[objectIndex + 3]) * anchors[2 * n + 1] / _outBlobH;

                    for (int i = 0; i < Parameters.Classes; i++)
                    {
                        float prob = _values[classesIndex + i] * confidence;
                        _boxes[mapIndex * Parameters.Num * Parameters.Classes + n * Parameters.Classes + i] =
                            new BoundingBox(x, y, width, height, i, prob, roi);
                    }
                }
            }
        }

        private void EliminateWeakBoxes()
        {
            // Greedy suppression across all classes: each box still at 0.4 or above zeroes every
            // later, weaker box that overlaps it with an IoU of 0.1 or more.
            Array.Sort(_boxes, CompareBoundingBoxByConfidence);

            for (int i = 0; i < _boxes.Length; ++i)
            {
                if (_boxes[i].Confidence < 0.4f)
                    continue;
                for (int j = i + 1; j < _boxes.Length; ++j)
                {
                    if (IntersectionOverUnion(_boxes[i], _boxes[j]) >= 0.1f)
                        _boxes[j].Confidence = 0;
                }
            }
        }

        public IReadOnlyList<BoundingBox> Decode(Rectangle roi)
        {
            FetchX();
            RestoreBoxes(roi);
            EliminateWeakBoxes();
            return Array.FindAll(_boxes, b => b.Confidence >= 0.5f);
        }
    }
}

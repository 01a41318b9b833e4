/*
 * Converts a detection given in fractions of a region into integer pixel coordinates of the whole
 * image, storing centre, size and corner values.
 */
using System;

using Dalledor.Primitives;


namespace Dalledor.OpenVINO
{
    public class BoundingBox
    {
        public int Width { get; }
        public int Height { get; }
        public int XCenter { get; }
        public int YCenter { get; }
        public int ClassId { get; }
        public float Confidence { get; internal set; }
        public int XMin { get; }
        public int YMin { get; }
        public int XMax { get; }
        public int YMax { get; }

        /// <summary>
        /// x and y are the centre, and w and h the size, as fractions of roi. With roi (100, 50,
        /// 400, 200), x = y = 0.5, w = 0.25 and h = 0.5, the result has centre (300, 150), size
        /// 100×100, min (250, 100) and max (350, 200). XMax and YMax add the unrounded size to the
        /// already rounded minimum.
        /// </summary>
        public BoundingBox(float x, float y, float w, float h, int classId, float confidence, Rectangle roi)
        {
            XCenter = roi.X + (int)System.Math.Round(x * roi.Width);
            YCenter = roi.Y + (int)System.Math.Round(y * roi.Height);
            Height = (int)System.Math.Round(h * roi.Height);
            Width = (int)System.Math.Round(w * roi.Width);
            XMin = roi.X + (int)System.Math.Round((x - w / 2) * roi.Width);
            YMin = roi.Y + (int)System.Math.Round((y - h / 2) * roi.Height);
            XMax = (int)System.Math.Round(XMin + w * roi.Width);
            YMax = (int)System.Math.Round(YMin + h * roi.Height);
            ClassId = classId;
            Confidence = confidence;
        }
    }
}

/*
 * Holds the YOLO layer settings read by Yolo. The anchors array is stored as passed, not copied,
 * so later edits to it are visible here.
 */
namespace Dalledor.OpenVINO
{
    public class YoloOutputParameters
    {
        public YoloOutputParameters(float[] anchors, int classes, int coords, int num)
        {
            Anchors = anchors;
            Classes = classes;
            Coords  = coords;
            Num     = num;
       }

        public float[] Anchors { get; }
        public int Classes { get; }
        public int Coords { get; }
        public int Num { get; }
    }
}

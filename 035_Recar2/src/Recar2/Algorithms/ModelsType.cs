/*
 * Holds model type names as string constants; because they are const, their values are copied into
 * referring code at compile time.
 */
namespace Recar2.Algorithms
{
    public static class ModelsType
    {
        public const string PlateDetector = "PlateDetector";
        public const string VehicleType = "VT";

        public const string CornersDetector = "CornersDetector";

        public const string LPR = "LPR";

        public const string SpecialTransport = "SpecialTransportClassifier";

        public const string VehicleDetector = "VehicleDetector";
    }
}

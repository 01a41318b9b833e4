/*
 * Creates the shared unknown manufacturer and registers the unknown model under it once, so
 * CameraManufacturer.Unknown and CameraModel.Unknown are linked instances.
 */
namespace Dalledor.Video.IPConf
{
    internal static class Predefined
    {
        public static CameraManufacturer UnknownCameraManufacturer { get; }

        public static CameraModel UnknownCameraModel { get; }

        static Predefined()
        {
            UnknownCameraManufacturer = new CameraManufacturer("<unknown manufacturer>");
            UnknownCameraModel = UnknownCameraManufacturer.GetOrCreateModel("<unknown model>");
        }
    }
}

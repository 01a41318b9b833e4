/*
 * Pairs a spatial transform with a color transform, as built by
 * ImageTransformParameters.GetConfiguration, and exposes both read-only exactly as they were
 * passed to the constructor.
 */
using Dalledor.AppServices;
using Dalledor.Primitives;

namespace Dalledor.IPL
{
    public class ImageTransformerConfiguration
    {
        public ImageTransformerConfiguration(ISpatialImageTransform spatialImageTransform, IColorImageTransform colorImageTransform)
        {
            SpatialImageTransform = spatialImageTransform;
            ColorImageTransform = colorImageTransform;
        }

        public ISpatialImageTransform SpatialImageTransform { get; }

        public IColorImageTransform ColorImageTransform { get; }
    }
}

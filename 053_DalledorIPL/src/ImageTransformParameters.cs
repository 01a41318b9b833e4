/*
 * Holds the parameter lists for spatial, affine and color image transforms plus an optional bounds
 * transform, and turns them into a runnable configuration on demand. GetConfiguration asks each
 * parameter entry for its transform and skips null entries and null results. It orders the spatial
 * chain as the plain spatial transforms, then one wrapper around all affine transforms, then the
 * bounds transform last. Color transforms form a separate chain. When neither chain ends up with a
 * transform, GetConfiguration returns null instead of a configuration.
 */
using System.Collections.Generic;
using Dalledor.AppServices;
using Dalledor.Primitives;

namespace Dalledor.IPL
{
    public class ImageTransformParameters
    {
        /// <summary>
        /// Leaves ColorTransforms null, so a configuration built from this instance has no color
        /// chain; the lists are stored by reference as given.
        /// </summary>
        public ImageTransformParameters(IReadOnlyList<IImageTransformParameters<ISpatialImageTransform>> spatialTransforms,
            IReadOnlyList<IImageTransformParameters<IAffineImageTransform>> affineTransforms,
            IImageTransformParameters<ISpatialImageTransform> bounds)
        {
            SpatialTransforms = spatialTransforms;
            AffineTransforms = affineTransforms;
            Bounds = bounds;
        }
        public ImageTransformParameters(IReadOnlyList<IImageTransformParameters<ISpatialImageTransform>> spatialTransforms,
            IReadOnlyList<IImageTransformParameters<IAffineImageTransform>> affineTransforms,
            IReadOnlyList<IImageTransformParameters<IColorImageTransform>> colorTransforms,
            IImageTransformParameters<ISpatialImageTransform> bounds)
        {
            SpatialTransforms = spatialTransforms;
            AffineTransforms = affineTransforms;
            ColorTransforms = colorTransforms;
            Bounds = bounds;
        }

        /// <summary>
        /// Built once from the default repository when the type is first initialized and then
        /// shared by every caller; Serializer below uses the same repository.
        /// </summary>
        public static ImageTransformParameters Defaults { get; } = ImageTransformParametersRepository.Default.BuildDefaultParameters();

        public static IParametersSerializer<ImageTransformParameters> Serializer { get; } = new ImageTransformParametersSerializer(ImageTransformParametersRepository.Default);

        public IReadOnlyList<IImageTransformParameters<ISpatialImageTransform>> SpatialTransforms { get; }

        public IReadOnlyList<IImageTransformParameters<IAffineImageTransform>> AffineTransforms { get; }

        public IReadOnlyList<IImageTransformParameters<IColorImageTransform>> ColorTransforms { get; }

        public IImageTransformParameters<ISpatialImageTransform> Bounds { get; }

        /// <summary>
        /// Creates the list lazily on the first non-null value, so a list stays null when every
        /// input was null; the return value reports whether the value was added.
        /// </summary>
        private static bool AddIfNotNull<T>(ref List<T> list, T value) where T : class
        {
            if (value == null)
                return false;
            if (list == null)
                list = new List<T>();
            list.Add(value);
            return true;
        }
        internal ImageTransformerConfiguration GetConfiguration()
        {
            // These stay null until a transform is found, which is why the checks below test for
            // null as well as for a zero count.
            List<ISpatialImageTransform> spatialTransforms = null;
            List<IAffineImageTransform> affineTransforms = null;
            List<IColorImageTransform> colorTransforms = null;
            if (SpatialTransforms != null)
            {
                foreach (var spatialTransformParameters in SpatialTransforms)
                    AddIfNotNull(ref spatialTransforms, spatialTransformParameters?.GetTransform());
            }
            if (AffineTransforms != null)
            {
                foreach (var affineTransformParameters in AffineTransforms)
                    AddIfNotNull(ref affineTransforms, affineTransformParameters?.GetTransform());
            }
            // All affine transforms are folded into a single spatial step placed after the plain
            // spatial transforms; for example spatial [S1], affine [A1, A2] and bounds B give the
            // chain S1, affine(A1, A2), B.
            if (affineTransforms != null && affineTransforms.Count > 0)
                AddIfNotNull(ref spatialTransforms, new AffineSpatialImageTransform(affineTransforms));

            // The bounds transform is appended last, after the affine wrapper, and is skipped when
            // Bounds is null or yields no transform.
            AddIfNotNull(ref spatialTransforms, Bounds?.GetTransform());

            if (ColorTransforms != null)
            {
                foreach (var colorTransformParameters in ColorTransforms)
                    AddIfNotNull(ref colorTransforms, colorTransformParameters?.GetTransform());
            }

            // A configuration is returned when either chain is non-empty, and the other chain is
            // passed on exactly as built, which may be a null list.
            if ((spatialTransforms != null && spatialTransforms.Count > 0) || (colorTransforms != null && colorTransforms.Count > 0))
            {
                return new ImageTransformerConfiguration(
                    CompositeSpatialImageTransform.Create(spatialTransforms),
                    CompositeColorImageTransform.Create(colorTransforms));
            }

            return null;
        }
    }
}

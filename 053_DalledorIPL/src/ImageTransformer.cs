/*
 * Applies the configured spatial and color transforms to images held in several container types
 * and reports the outcome as an ImageTransformResult. Each call reads the current parameters from
 * the provider and refreshes two caches. The spatial state reconfigures the spatial transformer
 * and the coordinate mapper only when the parameters object, the image size or the format changes.
 * The color state rebuilds the composite color transform only when the color transform list
 * changes. Spatial work runs first into the target; color work then runs in place on that target,
 * or from source to target when no spatial step ran.
 */
using Dalledor.AppServices;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Primitives;
using System;
using System.Collections.Generic;

namespace Dalledor.IPL
{
    public class ImageTransformer
    {
        /// <summary>
        /// Stable wrapper handed out by CoordTransformer; its inner mapping is swapped whenever the
        /// spatial transformer is reconfigured.
        /// </summary>
        private readonly CoordTransformerImpl _coordTransformer;
        private readonly SpatialImageTransformer _spatialTransformer;
        /// <summary>
        /// Null means the spatial transformer must be reconfigured on the next call; the
        /// MaxTransformedImageSize setter clears it for that reason.
        /// </summary>
        private SpatialImageTransformerCachedState _spatialTransformerState;

        /// <summary>
        /// Composite color transform from the last color-state rebuild, or null when the list was
        /// null, was empty or yielded no transforms.
        /// </summary>
        private IColorImageTransform _colorTransformer;
        private ColorImageTransformerCachedState _colorTransformerState;
        /// <summary>
        /// Reuses the cached state while the parameters carry the same ColorTransforms list
        /// instance; otherwise it asks each entry for its transform, drops nulls and combines the
        /// rest. The state records Success when a transformer was built and NoTransformRequired
        /// otherwise, so ShouldTransform is true only when _colorTransformer is set.
        /// </summary>
        private ColorImageTransformerCachedState UpdateColorTransformerState(ImageTransformParameters parameters)
        {
            var result = _colorTransformerState;
            if (result == null || !result.IsValidFor(parameters))
            {
                var transformParameters = parameters.ColorTransforms;
                if (transformParameters != null && transformParameters.Count > 0)
                {
                    // Create a color transformer for each color transform and combine into a composite transformer
                    var transforms = new List<IColorImageTransform>(parameters.ColorTransforms.Count);
                    foreach (var p in parameters.ColorTransforms)
                    {
                        var transform = p.GetTransform();
                        if (transform != null)
                            transforms.Add(transform);
                    }
                    _colorTransformer = transforms.Count > 0 ? CompositeColorImageTransform.Create(transforms) : null;
                }
                else
                    _colorTransformer = null;

                _colorTransformerState = result = new ColorImageTransformerCachedState(parameters, _colorTransformer != null ? ImageTransformResult.Success : ImageTransformResult.NoTransformRequired);
            }
            return result;
        }

        /// <summary>
        /// Passed into each spatial preparation so transformed image maps can be produced;
        /// GetTransformedImageSize passes null instead.
        /// </summary>
        private readonly CachedTransformedImageMapFactory _mapFactory;


        public ImageTransformer([NotNull] IParametersProvider<ImageTransformParameters> parametersProvider)
        {
            Verify.Argument.IsNotNull(parametersProvider, nameof(parametersProvider));

            ParametersProvider = parametersProvider;
            _coordTransformer = new CoordTransformerImpl();
            _spatialTransformer = new SpatialImageTransformer();
            _mapFactory = new CachedTransformedImageMapFactory();
        }

        /// <summary>
        /// Returns the wrapper itself, so a caller holding it maps through whatever mapping the
        /// latest reconfiguration installed.
        /// </summary>
        [NotNull]
        public ICoordTransformer CoordTransformer => _coordTransformer;

        /// <summary>
        /// Returns the inner mapping as it is right now; a later reconfiguration replaces the
        /// wrapper's mapping but not the object already returned.
        /// </summary>
        [NotNull]
        public ICoordTransformer LastOperationCoordTransfomer => _coordTransformer.Transformer;

        private Size _maxTransformedImageSize;
        public Size MaxTransformedImageSize
        {
            get => _maxTransformedImageSize;
            // Only a real change drops the spatial cache, so setting the same size again does not
            // force a reconfiguration; the color cache is unaffected.
            set
            {
                if (_maxTransformedImageSize != value)
                {
                    _maxTransformedImageSize = value;
                    _spatialTransformerState = null;
                }
            }
        }

        [NotNull]
        private IParametersProvider<ImageTransformParameters> ParametersProvider { get; }


        /// <summary>
        /// Prepares the transform against a throwaway context without a map factory and reports the
        /// size of the resulting bounds. A non-positive source size gives Size.Empty, no transform
        /// returns the source size unchanged, and an invalid configuration also gives Size.Empty.
        /// Neither the spatial transformer nor the caches are touched.
        /// </summary>
        private static Size GetTransformedImageSize(Size imageSize, ISpatialImageTransform transform, Size maxTransformedImageSize)
        {
            if (imageSize.Width <= 0 || imageSize.Height <= 0)
                return Size.Empty;

            if (transform == null)
                return imageSize;

            var transformContext = new SpatialTransformContext(imageSize, maxTransformedImageSize, null);
            try { transform.Prepare(transformContext); }
            catch (InvalidTransformConfigurationException)
            {
                return Size.Empty;
            }

            return transformContext.Bounds.Size;
        }

        public Size GetTransformedImageSize(Size imageSize)
        {
            if (imageSize.Width <= 0 || imageSize.Height <= 0)
                return Size.Empty;

            // Builds a fresh configuration on each call instead of using the cached spatial state,
            // so the result follows the current parameters and maximum size.
            var config = ParametersProvider.Parameters.GetConfiguration();
            return GetTransformedImageSize(imageSize, config?.SpatialImageTransform, MaxTransformedImageSize);
        }

        /// <summary>
        /// Checks only the spatial side: it reconfigures the spatial transformer if needed and
        /// returns the stored reason when no spatial transform will run, which includes
        /// NoTransformRequired. Color transforms are not consulted.
        /// </summary>
        public ImageTransformResult DryRun(Size imageSize, ImageDataFormat format)
        {
            var parameters = ParametersProvider.Parameters;
            var state = UpdateSpatialTransformerState(parameters, imageSize.Width, imageSize.Height, format);
            if (!state.ShouldTransform)
                return state.RejectReason;

            return ImageTransformResult.Success;
        }

        /// <summary>
        /// Allocates the target through the allocator and runs the transforms into it. Both caches
        /// are refreshed before either reject check, and a reject reason other than
        /// NoTransformRequired from either side ends the call before anything is allocated.
        /// </summary>
        public ImageTransformResult Transform(ImageData source, Reference<ImageData> target, IImageDataAllocator imageDataAllocator)
        {
            Verify.Argument.IsNotNull(source, nameof(source));
            Verify.Argument.IsFalse(source.IsDisposed, nameof(source), "Source is disposed.");
            Verify.Argument.IsNotNull(target, nameof(target));
            Verify.Argument.IsFalse(target.IsDisposed, nameof(target), "Target is disposed.");
            Verify.Argument.IsNotNull(imageDataAllocator, nameof(imageDataAllocator));

            var parameters = ParametersProvider.Parameters;
            var spatialState = UpdateSpatialTransformerState(parameters, source.Width, source.Height, source.Format);
            var colorState = UpdateColorTransformerState(parameters);
            // NoTransformRequired from one side is not treated as a failure, since the other side
            // may still have work to do.
            if (!spatialState.ShouldTransform && spatialState.RejectReason != ImageTransformResult.NoTransformRequired)
                return spatialState.RejectReason;
            if (!colorState.ShouldTransform && colorState.RejectReason != ImageTransformResult.NoTransformRequired)
                return colorState.RejectReason;

            int count = 0;
            bool allocated = false;
            if (spatialState.ShouldTransform)
            {
                // TargetImageSize is read after UpdateSpatialTransformerState has configured the
                // transformer for this source size and format.
                var transformedSize = _spatialTransformer.TargetImageSize;
                if (!imageDataAllocator.TryAllocate(target, source.Format, transformedSize.Width, transformedSize.Height))
                    return ImageTransformResult.UnableToAllocateTarget;

                allocated = true;
                _spatialTransformer.Transform(source, target.Value);
                count++;
            }
            if (colorState.ShouldTransform)
            {
                // After a spatial step the target already holds the result, so color runs in
                // place; otherwise the target is allocated compatible with the source and color
                // reads from the source into the target.
                if (allocated)
                    _colorTransformer.Process(target.Value);
                else
                {
                    if (!imageDataAllocator.TryAllocateCompatible(source, target, false))
                        return ImageTransformResult.UnableToAllocateTarget;

                    allocated = true;
                    _colorTransformer.Process(source, target.Value);
                }
                count++;
            }

            // count is 0 only when neither side ran, for example with no spatial chain and no
            // color transforms, which gives NoTransformRequired without allocating the target.
            return count > 0 ? ImageTransformResult.Success : ImageTransformResult.NoTransformRequired;
        }
        /// <summary>
        /// Writes into a caller-supplied target, which must share the source format and match the
        /// spatial transformer's target size. The size check comes after the caches are refreshed
        /// because that size comes from the configuration just made.
        /// </summary>
        public ImageTransformResult Transform(ImageData source, ImageData target)
        {
            Verify.Argument.IsNotNull(source, nameof(source));
            Verify.Argument.IsFalse(source.IsDisposed, nameof(source), "Source is disposed.");
            Verify.Argument.IsNotNull(target, nameof(target));
            Verify.Argument.IsFalse(target.IsDisposed, nameof(target), "Target is disposed.");
            Verify.Argument.IsTrue(target.Format == source.Format, nameof(target), "Invalid target image format.");

            var parameters = ParametersProvider.Parameters;
            var spatialState = UpdateSpatialTransformerState(parameters, source.Width, source.Height, source.Format);
            var colorState = UpdateColorTransformerState(parameters);
            Verify.Argument.IsTrue(
                target.Width == _spatialTransformer.TargetImageSize.Width && target.Height == _spatialTransformer.TargetImageSize.Height,
                nameof(target), "Invalid target image size.");
            if (!spatialState.ShouldTransform && spatialState.RejectReason != ImageTransformResult.NoTransformRequired)
                return spatialState.RejectReason;
            if (!colorState.ShouldTransform && colorState.RejectReason != ImageTransformResult.NoTransformRequired)
                return colorState.RejectReason;

            int count = 0;
            if (spatialState.ShouldTransform)
            {
                _spatialTransformer.Transform(source, target);
                count++;
            }
            if (colorState.ShouldTransform)
            {
                if (count > 0)
                    _colorTransformer.Process(target);
                else
                    _colorTransformer.Process(source, target);
                count++;
            }

            return count > 0 ? ImageTransformResult.Success : ImageTransformResult.NoTransformRequired;
        }

        /// <summary>
        /// Matrix sources are keyed in the spatial cache as Y8, ColorMatrix sources as BGR24 and
        /// IImageMatrix sources by their own DataFormat; a format change between calls forces
        /// reconfiguration.
        /// </summary>
        public ImageTransformResult Transform(Matrix source, Matrix target)
        {
            Verify.Argument.IsNotNull(source, nameof(source));
            Verify.Argument.IsNotNull(target, nameof(target));

            var parameters = ParametersProvider.Parameters;
            var spatialState = UpdateSpatialTransformerState(parameters, source.Width, source.Height, ImageDataFormat.Y8);
            var colorState = UpdateColorTransformerState(parameters);
            if (!spatialState.ShouldTransform && spatialState.RejectReason != ImageTransformResult.NoTransformRequired)
                return spatialState.RejectReason;
            if (!colorState.ShouldTransform && colorState.RejectReason != ImageTransformResult.NoTransformRequired)
                return colorState.RejectReason;

            int count = 0;
            if (spatialState.ShouldTransform)
            {
                _spatialTransformer.Transform(source, target);
                count++;
            }
            if (colorState.ShouldTransform)
            {
                if (count > 0)
                {
                    // The ImageData obtained from LockData is disposed as soon as the color pass
                    // finishes.
                    using (ImageData imageData = target.LockData())
                        _colorTransformer.Process(imageData);
                }
                else
                {
                    // With no spatial step the target has not been sized, so it is resized to the
                    // source dimensions before color processing reads the source into it.
                    target.Resize(source.Width, source.Height);
                    using (ImageData sourceData = source.LockData())
                    using (ImageData targetData = target.LockData())
                        _colorTransformer.Process(sourceData, targetData);
                }
                count++;
            }

            return count > 0 ? ImageTransformResult.Success : ImageTransformResult.NoTransformRequired;
        }
        public ImageTransformResult Transform(ColorMatrix source, ColorMatrix target)
        {
            Verify.Argument.IsNotNull(source, nameof(source));
            Verify.Argument.IsNotNull(target, nameof(target));

            var parameters = ParametersProvider.Parameters;
            var spatialState = UpdateSpatialTransformerState(parameters, source.Width, source.Height, ImageDataFormat.BGR24);
            var colorState = UpdateColorTransformerState(parameters);
            if (!spatialState.ShouldTransform && spatialState.RejectReason != ImageTransformResult.NoTransformRequired)
                return spatialState.RejectReason;
            if (!colorState.ShouldTransform && colorState.RejectReason != ImageTransformResult.NoTransformRequired)
                return colorState.RejectReason;

            int count = 0;
            if (spatialState.ShouldTransform)
            {
                _spatialTransformer.Transform(source, target);
                count++;
            }
            if (colorState.ShouldTransform)
            {
                if (count > 0)
                {
                    using (ImageData imageData = target.LockData())
                        _colorTransformer.Process(imageData);
                }
                else
                {
                    target.Resize(source.Width, source.Height);
                    using (ImageData sourceData = source.LockData())
                    using (ImageData targetData = target.LockData())
                        _colorTransformer.Process(sourceData, targetData);
                }
                count++;
            }

            return count > 0 ? ImageTransformResult.Success : ImageTransformResult.NoTransformRequired;
        }

        /// <summary>
        /// Follows the same flow as the matrix overloads but takes the format from the source, so
        /// each matrix type reaches a spatial configuration for its own format.
        /// </summary>
        public ImageTransformResult Transform(IImageMatrix source, IImageMatrix target)
        {
            Verify.Argument.IsNotNull(source, nameof(source));
            Verify.Argument.IsNotNull(target, nameof(target));

            var parameters = ParametersProvider.Parameters;
            var spatialState = UpdateSpatialTransformerState(parameters, source.Width, source.Height, source.DataFormat);
            var colorState = UpdateColorTransformerState(parameters);
            if (!spatialState.ShouldTransform && spatialState.RejectReason != ImageTransformResult.NoTransformRequired)
                return spatialState.RejectReason;
            if (!colorState.ShouldTransform && colorState.RejectReason != ImageTransformResult.NoTransformRequired)
                return colorState.RejectReason;

            int count = 0;
            if (spatialState.ShouldTransform)
            {
                _spatialTransformer.Transform(source, target);
                count++;
            }
            if (colorState.ShouldTransform)
            {
                if (count > 0)
                {
                    using (ImageData imageData = target.LockData())
                        _colorTransformer.Process(imageData);
                }
                else
                {
                    target.Resize(source.Width, source.Height);
                    using (ImageData sourceData = source.LockData())
                    using (ImageData targetData = target.LockData())
                        _colorTransformer.Process(sourceData, targetData);
                }
                count++;
            }

            return count > 0 ? ImageTransformResult.Success : ImageTransformResult.NoTransformRequired;
        }

        /// <summary>
        /// Adds the bounds origin shift on top of an inner mapping: the forward direction maps
        /// first and then subtracts (dx, dy), and the inverse adds first and then maps back. With
        /// bounds at (10, 5), a point the inner mapping sends to (30, 20) ends at (20, 15), and
        /// (20, 15) goes back through (30, 20).
        /// </summary>
        private sealed class OffsetCoordTransformerImpl : ICoordTransformer
        {
            private readonly ICoordTransformer _coordTransformer;
            private readonly float _dx;
            private readonly float _dy;

            public OffsetCoordTransformerImpl(ICoordTransformer coordTransformer, float dx, float dy)
            {
                _coordTransformer = coordTransformer;
                _dx = dx;
                _dy = dy;
            }
            public PointF OriginalToTransformed(PointF point)
            {
                point = _coordTransformer.OriginalToTransformed(point);
                point = new PointF(point.X - _dx, point.Y - _dy);
                return point;
            }
            public PointF TransformedToOriginal(PointF point)
            {
                point = new PointF(point.X + _dx, point.Y + _dy);
                point = _coordTransformer.TransformedToOriginal(point);
                return point;
            }
        }
        /// <summary>
        /// Long-lived coordinate mapper whose Transformer is replaced on each spatial
        /// reconfiguration; it starts as, and resets to, the identity mapping.
        /// </summary>
        private class CoordTransformerImpl : ICoordTransformer
        {
            public CoordTransformerImpl()
            {
                Transformer = IdentityCoordTransformer.Instance;
            }

            public void Reset()
            {
                Transformer = IdentityCoordTransformer.Instance;
            }
            public void Update(ICoordTransformer transformer, TransformedImageBounds bounds)
            {
                if (transformer == null)
                    transformer = IdentityCoordTransformer.Instance;

                // A zero origin needs no offset wrapper, so the inner mapping is used directly.
                if (bounds.X == 0 && bounds.Y == 0)
                    Transformer = transformer;
                else
                    Transformer = new OffsetCoordTransformerImpl(transformer, bounds.X, bounds.Y);
            }

            public ICoordTransformer Transformer { get; private set; }

            public PointF OriginalToTransformed(PointF point)
            {
                return Transformer.OriginalToTransformed(point);
            }
            public PointF TransformedToOriginal(PointF point)
            {
                return Transformer.TransformedToOriginal(point);
            }
        }


        /// <summary>
        /// Prepares the transform for this size, limit and format, builds the image map and
        /// configures the spatial transformer with it, then points the coordinate mapper at the new
        /// mapping offset by the map's bounds. Every early exit resets both the transformer and the
        /// coordinate mapper, so no mapping from earlier parameters survives a failed or empty
        /// configuration. Missing input or no map gives NoTransformRequired, a configuration
        /// exception gives InvalidConfiguration, empty bounds give
        /// TransformWouldResultInEmptyImage, and an unsupported format gives FormatNotSupported.
        /// </summary>
        private static ImageTransformResult ConfigureSpatialTransformer(SpatialImageTransformer transformer, CoordTransformerImpl coordTransformer, ITransformedImageMapFactory mapFactory, ISpatialImageTransform transform, Size imageSize, Size maxSize, ImageDataFormat format)
        {
            // A null format is handled like a missing transform, not as an error.
            if (transform == null || imageSize.Width <= 0 || imageSize.Height <= 0 || format == null)
            {
                coordTransformer.Reset();
                transformer.Reset();
                return ImageTransformResult.NoTransformRequired;
            }

            var transformContext = new SpatialTransformContext(imageSize, maxSize, mapFactory);
            try { transform.Prepare(transformContext); }
            catch (InvalidTransformConfigurationException)
            {
                coordTransformer.Reset();
                transformer.Reset();
                return ImageTransformResult.InvalidConfiguration;
            }

            var bounds = transformContext.Bounds;
            if (bounds.Width <= 0 || bounds.Height <= 0)
            {
                coordTransformer.Reset();
                transformer.Reset();
                return ImageTransformResult.TransformWouldResultInEmptyImage;
            }

            TransformedImageMap map = null;
            // The map starts null so the context has to create one; a map that is still null
            // afterwards is treated as nothing to do.
            try { transformContext.CreateOrModifyTransformedImageMap(ref map); }
            catch (InvalidTransformConfigurationException)
            {
                coordTransformer.Reset();
                transformer.Reset();
                return ImageTransformResult.InvalidConfiguration;
            }
            if (map == null)
            {
                coordTransformer.Reset();
                transformer.Reset();
                return ImageTransformResult.NoTransformRequired;
            }

            // Configure using image map
            try { transformer.Configure(map, format); }
            catch (NotSupportedException)
            {
                coordTransformer.Reset();
                transformer.Reset();
                return ImageTransformResult.FormatNotSupported;
            }
            // The offset comes from map.Bounds, not from the context bounds checked above.
            coordTransformer.Update(transformContext.GetCoordTransformer(), map.Bounds);
            return ImageTransformResult.Success;
        }

        /// <summary>
        /// Snapshot of one spatial configuration attempt, keyed by the parameters instance, the
        /// source size and the format; ShouldTransform is true only for Success.
        /// </summary>
        private class SpatialImageTransformerCachedState
        {
            public SpatialImageTransformerCachedState(ImageTransformParameters parameters, Size sourceImageSize, ImageDataFormat format)
            {
                Parameters = parameters;
                SourceImageSize = sourceImageSize;
                ImageDataFormat = format;
                ShouldTransform = true;
                RejectReason = ImageTransformResult.Success;
            }
            public SpatialImageTransformerCachedState(ImageTransformParameters parameters, Size sourceImageSize, ImageDataFormat format, ImageTransformResult rejectReason)
            {
                Parameters = parameters;
                SourceImageSize = sourceImageSize;
                ImageDataFormat = format;
                ShouldTransform = rejectReason == ImageTransformResult.Success;
                RejectReason = rejectReason;
            }

            public ImageTransformParameters Parameters { get; }
            public Size SourceImageSize { get; }
            public ImageDataFormat ImageDataFormat { get; }
            public bool ShouldTransform { get; }
            public ImageTransformResult RejectReason { get; }

            /// <summary>
            /// Parameters and format are compared by reference, so an equal but newly built
            /// parameters object still triggers a reconfiguration.
            /// </summary>
            public bool IsValidFor(ImageTransformParameters parameters, int width, int height, ImageDataFormat format)
            {
                if (!ReferenceEquals(Parameters, parameters))
                    return false;
                if (SourceImageSize.Width != width)
                    return false;
                if (SourceImageSize.Height != height)
                    return false;
                if (!ReferenceEquals(ImageDataFormat, format))
                    return false;

                return true;
            }
        }
        /// <summary>
        /// Returns the cached state while it still matches and reconfigures otherwise. A failed
        /// attempt is cached with the requested size, so the same failing input is not retried on
        /// every call. A successful attempt stores the transformer's SourceImageSize, so later
        /// calls reuse it only when their width and height equal that size.
        /// </summary>
        private SpatialImageTransformerCachedState UpdateSpatialTransformerState(ImageTransformParameters parameters, int width, int height, ImageDataFormat format)
        {
            var result = _spatialTransformerState;
            if (result == null || !result.IsValidFor(parameters, width, height, format))
            {
                var configuration = parameters.GetConfiguration();
                var imageSize = new Size(width, height);
                var reason = ConfigureSpatialTransformer(_spatialTransformer, _coordTransformer, _mapFactory, configuration?.SpatialImageTransform,
                    imageSize, _maxTransformedImageSize, format);
                if (reason != ImageTransformResult.Success)
                {
                    _spatialTransformerState = result = new SpatialImageTransformerCachedState(parameters, imageSize, format, reason);
                    return result;
                }

                _spatialTransformerState = result = new SpatialImageTransformerCachedState(parameters, _spatialTransformer.SourceImageSize, format);
            }
            return result;
        }

        /// <summary>
        /// Keyed only by the ColorTransforms list instance, so two parameter objects that share one
        /// list also share the built color transformer; a null list matches another null list.
        /// </summary>
        private class ColorImageTransformerCachedState
        {
            public ColorImageTransformerCachedState(ImageTransformParameters parameters, ImageTransformResult rejectReason)
            {
                Parameters = parameters.ColorTransforms;
                ShouldTransform = rejectReason == ImageTransformResult.Success;
                RejectReason = rejectReason;
            }

            public IReadOnlyList<IImageTransformParameters<IColorImageTransform>> Parameters { get; }
            public bool ShouldTransform { get; }
            public ImageTransformResult RejectReason { get; }

            public bool IsValidFor(ImageTransformParameters parameters)
            {
                if (!ReferenceEquals(parameters.ColorTransforms, Parameters))
                    return false;

                return true;
            }
        }
    }
}

/*
 * Accumulates the state of a chain of spatial transforms applied to one input image. Each
 * transform calls PushTransform to record its coordinate transformer and map modifier, and passes
 * new bounds when it changes the output size. BoundsTransformContext is rebuilt whenever the
 * bounds change, so later transforms evaluate centres and sizes against the latest bounds.
 * Afterwards GetCoordTransformer composes the recorded transformers in push order, and
 * CreateOrModifyTransformedImageMap runs the modifiers from last to first.
 */
using System.Collections.Generic;
using Dalledor.Primitives;

namespace Dalledor.IPL
{
    #region CS.

    /// <summary>
    ///     Описывает контекст пространственной трансформации изображения.
    /// </summary>
    public class SpatialTransformContext
    {
        private readonly List<ICoordTransformer> _coordTransformers = new List<ICoordTransformer>();
        private readonly List<ITransformedImageMapModifier> _modifiers = new List<ITransformedImageMapModifier>();

        public Size OriginalInputSize { get; }

        public TransformedImageBounds Bounds { get; private set; }

        public Size MaxTransformedImageSize { get; }

        public BoundsTransformContext BoundsTransformContext { get; private set; }

        public ITransformedImageMapFactory TransformedImageMapFactory { get; }

        #region Internal API.

        public ICoordTransformer GetCoordTransformer()
        {
            if (_coordTransformers.Count > 0)
            {
                // ToArray copies the list, so transforms pushed after this call do not change the
                // returned composite. An empty list returns the shared identity transformer
                // instead.
                return CompositeCoordTransformer.Create(_coordTransformers.ToArray());
            }

            return IdentityCoordTransformer.Instance;
        }

        public void CreateOrModifyTransformedImageMap(ref TransformedImageMap? map)
        {
            // Reverse order means the most recently pushed modifier sees the map first. When the
            // map starts as null, that modifier creates it at the bounds the context holds at that
            // moment.
            for (int i = _modifiers.Count - 1; i >= 0; --i)
            {
                _modifiers[i].CreateOrModify(ref map);
            }
        }

        public void PushTransform(TransformedImageBounds outputBounds, ICoordTransformer coordTransformer, ITransformedImageMapModifier transformedImageMapModifier)
        {
            // The BoundsTransformContext instance is rebuilt only when the bounds actually differ,
            // so it stays the same when a transform keeps the size.
            if (Bounds != outputBounds)
            {
                Bounds = outputBounds;
                BoundsTransformContext = new BoundsTransformContext(OriginalInputSize, outputBounds);
            }

            // Null and identity transformers are dropped, so they never enter the composite.
            if (coordTransformer != null && coordTransformer != IdentityCoordTransformer.Instance)
            {
                _coordTransformers.Add(coordTransformer);
            }

            if (transformedImageMapModifier != null)
            {
                _modifiers.Add(transformedImageMapModifier);
            }
        }

        public void PushTransform(ICoordTransformer coordTransformer, ITransformedImageMapModifier transformedImageMapModifier)
        {
            // This overload leaves Bounds and BoundsTransformContext unchanged, so it suits
            // transforms that keep the current output size.
            if (coordTransformer != null && coordTransformer != IdentityCoordTransformer.Instance)
            {
                _coordTransformers.Add(coordTransformer);
            }

            if (transformedImageMapModifier != null)
            {
                _modifiers.Add(transformedImageMapModifier);
            }
        }

        #endregion

        public SpatialTransformContext(Size originalInputSize, Size maxTransformedImageSize, ITransformedImageMapFactory? transformedImageMapFactory = null)
        {
            OriginalInputSize = originalInputSize;
            MaxTransformedImageSize = maxTransformedImageSize;
            // The chain starts with bounds covering the whole input, placed at (0, 0).
            Bounds = new TransformedImageBounds(0, 0, originalInputSize.Width, originalInputSize.Height);
            BoundsTransformContext = new BoundsTransformContext(OriginalInputSize, Bounds);
            // With no factory given, the context uses TransformedImageMap.Factory.
            TransformedImageMapFactory = transformedImageMapFactory ?? TransformedImageMap.Factory;
        }
    }

    #endregion
}

/*
 * Base class for modifiers that create the coordinate map when it does not exist yet and then
 * adjust it. Given a null map, CreateOrModify builds one through the owning
 * SpatialTransformContext's factory. The new map uses the context's current bounds, clamped to its
 * maximum transformed size and kept centred. An existing map goes straight to the subclass Modify.
 */
using Dalledor.Primitives;

namespace Dalledor.IPL
{
    #region CS.

    /// <summary>
    ///     Базовый модификатор карты координат трансформированного растрированного изображения.
    /// </summary>
    internal abstract class TransformedImageMapModifier : ITransformedImageMapModifier
    {
        protected abstract void Modify(TransformedImageMap map);

        protected TransformedImageMapModifier(SpatialTransformContext context)
        {
            Verify.Argument.IsNotNull(context, nameof(context));

            Context = context;
        }

        #region Properties

        private SpatialTransformContext Context { get; }

        /// <summary>
        ///     Предоставляет инициализатор создаваемой карты координат.
        /// </summary>
        protected virtual ITransformedImageMapInitializer? Initializer => null;

        #endregion

        /// <summary>
        /// Shrinks bounds that are larger than maxSize while keeping them centred, and handles each
        /// axis separately. A zero or negative max dimension turns the limit off for both axes. For
        /// example, width 1200 at x 0 with max width 1000 moves x to 100 and sets the width to
        /// 1000. Integer division drops an odd remainder, so width 1201 also gives x 100.
        /// </summary>
        private static void ApplyMaxSize(ref TransformedImageBounds bounds, Size maxSize)
        {
            if (maxSize.Width <= 0 || maxSize.Height <= 0)
            {
                return;
            }

            if (bounds.Width <= maxSize.Width && bounds.Height <= maxSize.Height)
            {
                return;
            }

            float x = bounds.X;
            float y = bounds.Y;
            int width = bounds.Width;
            int height = bounds.Height;

            if (width > maxSize.Width)
            {
                x += (width - maxSize.Width) / 2;
                width = maxSize.Width;
            }

            if (height > maxSize.Height)
            {
                y += (height - maxSize.Height) / 2;
                height = maxSize.Height;
            }

            bounds = new TransformedImageBounds(x, y, width, height);
        }

        #region ITransformedImageMapModifier implementation.

        public void CreateOrModify(ref TransformedImageMap? map)
        {
            if (map == null)
            {
                ITransformedImageMapInitializer? initializer = Initializer;
                TransformedImageBounds bounds = Context.Bounds;
                ApplyMaxSize(ref bounds, Context.MaxTransformedImageSize);

                if (initializer != null)
                {
                    // With an initializer, the new map is returned at once, and Modify is not
                    // called for it.
                    map = Context.TransformedImageMapFactory.Create(Context.OriginalInputSize, bounds, initializer);
                    return;
                }

                // Without an initializer, the map is created with null and then passed to Modify
                // below.
                map = Context.TransformedImageMapFactory.Create(Context.OriginalInputSize, bounds, null);
            }

            Modify(map);
        }

        #endregion
    }

    #endregion
}

/*
 * Base for resources tied to one render context type T. Update releases what was allocated for the
 * previous context, then allocates for the new one only if it is a T. Any other context, or null,
 * leaves nothing allocated.
 */
namespace Dalledor.Widgets
{
    public abstract class WidgetResources<T> : IWidgetResources where T : class, IWidgetRenderContext
    {
        protected T CurrentRenderContext { get; private set; }
        public bool Allocated => CurrentRenderContext != null;
        bool IWidgetResources.Update(IWidgetRenderContext renderContext)
        {
            if (!ReferenceEquals(CurrentRenderContext, renderContext))
            {
                if (CurrentRenderContext != null)
                {
                    // Free receives the old context before CurrentRenderContext is cleared.
                    Free(CurrentRenderContext);
                    CurrentRenderContext = null;
                }

                if (renderContext is T typedRenderContext)
                {
                    Allocate(typedRenderContext);
                    // Set only after Allocate returns, so Allocated stays false if Allocate
                    // throws.
                    CurrentRenderContext = typedRenderContext;

                    // True only when resources were allocated for the new context. A repeated,
                    // null or other-typed context returns false.
                    return true;
                }
            }

            return false;
        }
        protected abstract void Allocate(T renderContext);
        protected abstract void Free(T renderContext);
    }
}

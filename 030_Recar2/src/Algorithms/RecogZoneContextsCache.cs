/*
 * Keeps one RecogZoneContext per model, creating it on first request and disposing all of them
 * together. Every context receives the same zone matrix, so a Prepare on one context overwrites
 * the zone of any other. Callers therefore serialize access to the cache.
 */
using System;
using System.Collections.Generic;
using Dalledor;
using Dalledor.Imaging;
using Recar2.Models;

namespace Recar2.Algorithms
{
    internal sealed class RecogZoneContextsCache : IDisposable
    {
        private readonly Dictionary<Model, RecogZoneContext> _contexts;
        private readonly Matrix _processZoneMatrixCache;

        public RecogZoneContextsCache()
        {
            _contexts = new();
            _processZoneMatrixCache = new();
        }

        public RecogZoneContext GetContextFor(Model model)
        {
            Verify.Argument.IsNotNull(model, nameof(model));
            Verify.State.IsNotDisposed(this, IsDisposed);

            if (!_contexts.TryGetValue(model, out var context))
            {
                // The new context is stored under its model, so later calls for that model return
                // the same instance with its stencil lists.
                context = new(model, _processZoneMatrixCache);
                _contexts.Add(model, context);
            }

            return context;
        }

        #region IDisposable Support
        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            if (!IsDisposed)
            {
                foreach (var context in _contexts.Values)
                {
                    context.Dispose();
                }
                _contexts.Clear();

                IsDisposed = true;
            }
        }
        #endregion
    }
}

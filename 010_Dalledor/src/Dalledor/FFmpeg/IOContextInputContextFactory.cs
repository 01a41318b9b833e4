/*
 * Captures an IO context with optional open options, a progress reporter and a cancellation token,
 * and opens a new input context from them each time Create is called. The context must be non-null
 * and not disposed when the factory is built; disposal is not checked again in Create.
 */
using System;
using System.Threading;

namespace Dalledor.FFmpeg
{
    public class IOContextInputContextFactory : IFactory<InputContext>
    {
        private readonly IOContext _ioContext;
        private readonly InputContextOptions _options;
        private readonly IProgress<InputContextOpenProgress> _progress;
        private readonly CancellationToken _cancellationToken;

        public IOContextInputContextFactory(IOContext ioContext,
                                            InputContextOptions options = null,
                                            IProgress<InputContextOpenProgress> progress = null,
                                            CancellationToken cancellationToken = default)
        {
            Verify.Argument.IsNotNull(ioContext, nameof(ioContext));
            Verify.Argument.IsFalse(ioContext.IsDisposed, nameof(ioContext), "Specified IO context is disposed.");

            _ioContext = ioContext;
            _options = options;
            _progress = progress;
            _cancellationToken = cancellationToken;
        }

        /// <summary>
        /// Each call opens a separate input context on the same IO context, passing through the
        /// stored options and progress, which may be null.
        /// </summary>
        public virtual InputContext Create()
        {
            return InputContext.Open(_ioContext, _options, _progress, _cancellationToken);
        }
    }
}

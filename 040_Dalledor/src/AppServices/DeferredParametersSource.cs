/*
 * Holds a working copy of another parameters source's value: setting Parameters changes only this
 * copy and raises ParametersChanged, Apply pushes it to the original, and Reset pulls the
 * original's current value back. Defaults always come from the original.
 */
using System;

namespace Dalledor.AppServices
{
    public sealed class DeferredParametersSource<T> : IParametersSource<T> where T : class
    {
        private T _parameters;

        public DeferredParametersSource([NotNull] IParametersSource<T> original)
        {
            Verify.Argument.IsNotNull(original, nameof(original));

            Original = original;
            _parameters = original.Parameters;
        }

        [NotNull]
        public IParametersSource<T> Original { get; }

        [NotNull]
        public T Parameters
        {
            get => _parameters;
            set
            {
                Verify.Argument.IsNotNull(value, nameof(value));
                // Change is judged by reference, so assigning the same instance raises no event.
                if (!ReferenceEquals(_parameters, value))
                {
                    _parameters = value;
                    ParametersChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        [NotNull]
        public T Defaults => Original.Defaults;

        public void Apply()
        {
            Original.Parameters = Parameters;
        }

        public void Reset()
        {
            Parameters = Original.Parameters;
        }

        public event EventHandler ParametersChanged;
    }
}

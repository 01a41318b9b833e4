/*
 * Gets parameters from a factory on first read and caches them until NotifyChanged clears the
 * cache or a new value is set; Defaults stay fixed from construction.
 */
using System;

namespace Dalledor.AppServices
{
    public class LazyParametersSource<T> : IParametersSource<T> where T : class
    {
        private readonly object _syncRoot;
        private readonly Func<T> _getParameters;
        private T _parameters;

        protected virtual void OnParametersChanged(EventArgs e)
        {
            ParametersChanged?.Invoke(this, e);
        }

        public LazyParametersSource([NotNull] Func<T> getParameters, T defaults)
        {
            Verify.Argument.IsNotNull(getParameters, nameof(getParameters));
            Verify.Argument.IsNotNull(defaults, nameof(defaults));

            _syncRoot = new object();
            _getParameters = getParameters;
            Defaults = defaults;
        }

        [NotNull]
        public T Parameters
        {
            get
            {
                // Double-checked: the common path reads the cached value without locking, and the
                // factory runs under the lock, so concurrent first reads call it once. A null
                // result throws InvalidOperationException and leaves the cache empty, so the next
                // read calls the factory again.
                var parameters = _parameters;
                if (parameters == null)
                    lock (_syncRoot)
                    {
                        parameters = _parameters;
                        if (parameters == null)
                        {
                            parameters = _getParameters();
                            if (parameters == null)
                                throw new InvalidOperationException();
                            _parameters = parameters;
                        }
                    }
                return parameters;
            }
            set
            {
                Verify.Argument.IsNotNull(value, nameof(value));
                // Checked again inside the lock; ParametersChanged is raised only when the
                // reference actually changes, and handlers run while the lock is held.
                if (!ReferenceEquals(_parameters, value))
                    lock (_syncRoot)
                        if (!ReferenceEquals(_parameters, value))
                        {
                            _parameters = value;
                            OnParametersChanged(EventArgs.Empty);
                        }
            }
        }

        [NotNull]
        public T Defaults { get; }

        public void NotifyChanged()
        {
            lock (_syncRoot)
            {
                // Clearing the cache makes the next read of Parameters call the factory again.
                _parameters = null;
                OnParametersChanged(EventArgs.Empty);
            }
        }

        public event EventHandler ParametersChanged;
    }
}

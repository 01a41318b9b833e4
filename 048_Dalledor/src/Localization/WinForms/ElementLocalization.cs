/*
 * Groups one element's bindings and refreshes them together when notified of a locale change;
 * after it is disposed it stops refreshing and raises Stopped.
 */
using System;
using System.Collections.Generic;

namespace Dalledor.Localization.WinForms
{
    internal class ElementLocalization : ICurrentLocaleObserver, IDisposable
    {
        public event EventHandler? Stopped;

        protected virtual void OnStopped(EventArgs e)
        {
            Stopped?.Invoke(this, e);
        }

        public ElementLocalization(IReadOnlyCollection<LocalizationBinding> bindings)
        {
            Verify.Argument.IsNotNull(bindings, nameof(bindings));

            Bindings = bindings;
        }

        public IReadOnlyCollection<LocalizationBinding> Bindings { get; }
        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Calls UpdateValue on every binding in collection order; after Dispose this does nothing.
        /// </summary>
        public void NotifyChanged()
        {
            if (!IsDisposed)
            {
                foreach (LocalizationBinding binding in Bindings)
                {
                    binding.UpdateValue();
                }
            }
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            // The flag makes Dispose idempotent: Dispose(bool) and Stopped run only on the first
            // call, and IsDisposed is set before them, so NotifyChanged is already a no-op while
            // they run.
            if (!IsDisposed)
            {
                IsDisposed = true;
                GC.SuppressFinalize(this);
                Dispose(true);

                OnStopped(EventArgs.Empty);
            }
        }
    }
}

/*
 * Keeps a list of callbacks to run when the current locale changes, and registers itself through
 * Locale.ObserveCurrentChanged when constructed. OnChanged adds a callback and, by default, runs
 * it at once. NotifyChanged runs every callback in registration order. Dispose raises Stopped once
 * and then marks the observer disposed.
 */
using System;
using System.Collections.Generic;
using Dalledor;
using Dalledor.Localization;
using Dalledor.Verify;

namespace CarControl.Localization
{
    public class CurrentLocaleObserver : IDisposable, ICurrentLocaleObserver
    {
        private readonly List<Action> _onLocaleChanged; 

        public CurrentLocaleObserver()
        {
            _onLocaleChanged = new List<Action>();
            Locale.ObserveCurrentChanged(this);
        }

        public event EventHandler Stopped;

        public void OnChanged(Action action, bool executeNow = true)
        {
            Argument.IsNotNull(action, nameof(action));
            // Registering after Dispose fails this state check.
            State.IsNotDisposed(this, IsDisposed);

            _onLocaleChanged.Add(action);

            if (executeNow)
            {
                action();
            }
        }

        /// <summary>
        /// There is no disposed check here. An exception thrown by one callback propagates and
        /// skips the callbacks after it.
        /// </summary>
        public void NotifyChanged()
        {
            foreach (var action in _onLocaleChanged)
            {
                action();
            }
        }

        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            if (!IsDisposed)
            {
                // Stopped is raised before IsDisposed is set. A second Dispose call does nothing.
                Stopped?.Invoke(this, EventArgs.Empty);
                IsDisposed = true;
            }
        }
    }
}

/*
 * Holds the strings of one culture, loaded lazily from queued sources on the first lookup after
 * sources are added. Each string id keeps the value with the highest priority; on equal priority
 * the first value set stays. _unprocessedSources doubles as the lock for both the queue and the
 * string table. Statically, the class keeps the current global locale and notifies weakly held
 * observers when it is replaced.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Dalledor.Localization
{
    public sealed class Locale : ILocale, IFormatProvider
    {
        /// <summary>
        /// Sources waiting to be loaded; this list is also the lock object guarding _strings.
        /// </summary>
        private readonly List<ILocaleSource> _unprocessedSources = new List<ILocaleSource>();
        private readonly Dictionary<string, PriorityValue> _strings = new Dictionary<string, PriorityValue>();
        private static ILocale _current;
        private static readonly LinkedList<WeakReference<ICurrentLocaleObserver>> _listeners
            = new LinkedList<WeakReference<ICurrentLocaleObserver>>();

        internal Locale(CultureInfo culture)
        {
            Verify.Argument.IsNotNull(culture, nameof(culture));

            Culture = culture;
        }

        /// <summary>
        /// Gets the culture associated with the current locale.
        /// </summary>
        public CultureInfo Culture { get; }

        /// <summary>
        /// Adds locale string source.
        /// </summary>
        /// <param name="source">Source to add.</param>
        /// <remarks>Invoking this method does not guarantee immediate locale string loading.</remarks>
        internal void AddSource(ILocaleSource source)
        {
            Verify.Argument.IsNotNull(source, nameof(source));
            lock (_unprocessedSources) {
                _unprocessedSources.Add(source);
            }
        }

        public bool TryGetString(string stringId, out string value)
        {
            // Drains pending sources first, so strings from sources added since the last lookup
            // are visible.
            LoadAllUnprocessedLocales();
            lock (_unprocessedSources) {
                if (_strings.TryGetValue(stringId, out var item)) {
                    value = item;
                    return true;
                }
            }
            // A miss reports an empty string, not null; LocaleExtensions.GetString then tries the
            // fallback locale.
            value = String.Empty;
            return false;
        }

        private void LoadAllUnprocessedLocales()
        {
            // A quick check without the lock, repeated under the lock. _strings is filled while
            // the lock is held, and TryGetString reads it under the same lock.
            if (_unprocessedSources.Count == 0) {
                return;
            }

            lock (_unprocessedSources) {
                if (_unprocessedSources.Count == 0) {
                    return;
                }

                // Each source writes through a context over _strings, so priority resolution
                // happens as strings arrive.
                var loadContext = new DictionaryLoadContext(_strings);
                foreach (var source in _unprocessedSources) {
                    source.Load(loadContext);
                }
                // Clearing while the lock is held means each queued source is loaded once.
                _unprocessedSources.Clear();
            }
        }

        /// <summary>
        /// Returns an <see cref="IFormatProvider"/> object associated with <see cref="Culture"/>.
        /// </summary>
        /// <param name="formatType">Usually <see cref="IFormatProvider"/> type.</param>
        object IFormatProvider.GetFormat(Type formatType)
        {
            return Culture.GetFormat(formatType);
        }

        public override string ToString()
        {
            return Culture.NativeName;
        }

        #region Support Classes

        /// <summary>
        /// Pairs a string with the priority of the source that set it.
        /// </summary>
        private sealed class PriorityValue
        {
            public string Value { get; }
            public int Priority { get; }
            public PriorityValue(string value, int priority = 0)
            {
                Value = value;
                Priority = priority;
            }

            public static implicit operator string(PriorityValue value)
            {
                return value.Value;
            }
        }

        private sealed class DictionaryLoadContext : ILocaleLoadContext
        {
            private readonly Dictionary<string, PriorityValue> _dictionary;
            public DictionaryLoadContext(Dictionary<string, PriorityValue> dictionary)
            {
                _dictionary = dictionary;
            }
            public void SetString(string stringId, string value, int priority = 0)
            {
                if (_dictionary.TryGetValue(stringId, out var item)) {
                    // Only a strictly higher priority replaces a value: id "Ok" set at 0 then at 1
                    // ends at 1, while set at 1 then at 1 keeps the first value.
                    if (item.Priority < priority) {
                        _dictionary[stringId] = new PriorityValue(value, priority);
                    }
                }
                else {
                    _dictionary.Add(stringId, new PriorityValue(value, priority));
                }
            }
        }
        #endregion

        #region Current Locale

        /// <summary>
        /// Gets the current global locale or sets different object.
        /// </summary>
        public static ILocale Current {
            // The first read adopts Locales.Default and stores it; this path takes no lock.
            get => _current ?? (_current = Locales.Default);
            set {
                Verify.Argument.IsNotNull(value, nameof(value));
                // Assigning the current object again raises no notifications.
                if (_current != value) {
                    _current = value;
                    OnCurrentChanged();
                }
            }
        }

        private static void OnCurrentChanged()
        {
            lock (_listeners) {
                var node = _listeners.First;
                // Next is captured before the current node may be removed, so pruning does not end
                // the walk. Observers are notified while _listeners is locked, and collected ones
                // are dropped.
                while (node != null) {
                    var next = node.Next;
                    if (node.Value.TryGetTarget(out var target) && target != null) {
                        target.NotifyChanged();
                    }
                    else {
                        _listeners.Remove(node);
                    }

                    node = next;
                }
            }
        }

        public static void ObserveCurrentChanged(ICurrentLocaleObserver listener)
        {
            Verify.Argument.IsNotNull(listener, nameof(listener));
            // The Stopped handler is static, so this subscription does not keep the listener
            // alive; the list holds only a weak reference to it.
            listener.Stopped += OnListenerStopped;
            lock (_listeners) {
                _listeners.AddLast(new WeakReference<ICurrentLocaleObserver>(listener));
            }
        }

        private static void OnListenerStopped(object sender, EventArgs e)
        {
            lock (_listeners) {
                var node = _listeners.First;
                while (node != null) {
                    var next = node.Next;
                    if (node.Value.TryGetTarget(out var target) && target != null) {
                        // Only the first matching node is removed, so a listener registered twice
                        // stays registered once.
                        if (target == sender) {
                            _listeners.Remove(node);
                            break;
                        }
                    }
                    else {
                        _listeners.Remove(node);
                    }

                    node = next;
                }
            }
        }
        #endregion
    }
}

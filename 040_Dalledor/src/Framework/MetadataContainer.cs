using System.Collections.Generic;

namespace Dalledor.Framework;

/// <summary>
/// Holds metadata values by key. A value is read back only as the type it was set as. Not
/// thread-safe: callers that share one container lock around it.
/// </summary>
public sealed class MetadataContainer : IMetadataProvider, IMetadataReceiver
{
    public bool TryGetValue<T>(MetadataKey key, out T value)
    {
        if (_entries.TryGetValue(key, out var entry) && entry.IsSet && entry is Entry<T> typedEntry)
        {
            value = typedEntry.Value;
            return true;
        }

        value = default!;
        return false;
    }

    public void SetValue<T>(MetadataKey<T> key, T value)
    {
        Verify.Argument.IsNotNull(key, nameof(key));

        SetValue(key.Key, value);
    }

    public void SetValue<T>(MetadataKey key, T value)
    {
        // An entry kept by Reset is reused when the type matches; a value of another type
        // replaces it.
        if (!_entries.TryGetValue(key, out var entry) || entry is not Entry<T> typedEntry)
        {
            typedEntry = new Entry<T>();
            _entries[key] = typedEntry;
        }

        typedEntry.Value = value;
        typedEntry.IsSet = true;
    }

    public void CopyTo(IMetadataReceiver receiver, bool reset)
    {
        Verify.Argument.IsNotNull(receiver, nameof(receiver));

        if (reset)
        {
            receiver.Reset(true);
        }

        foreach (var pair in _entries)
        {
            if (pair.Value.IsSet)
            {
                pair.Value.CopyTo(receiver, pair.Key);
            }
        }
    }

    public void Reset(bool keepEntries = false)
    {
        if (keepEntries)
        {
            foreach (var entry in _entries.Values)
            {
                entry.Clear();
            }
        }
        else
        {
            _entries.Clear();
        }
    }

    private readonly Dictionary<MetadataKey, Entry> _entries = new Dictionary<MetadataKey, Entry>();

    /// <summary>
    /// The untyped base lets values of different types share one dictionary.
    /// </summary>
    private abstract class Entry
    {
        public bool IsSet { get; set; }

        public abstract void CopyTo(IMetadataReceiver receiver, MetadataKey key);

        public abstract void Clear();
    }

    private sealed class Entry<T> : Entry
    {
        public T Value { get; set; } = default!;

        public override void CopyTo(IMetadataReceiver receiver, MetadataKey key)
        {
            receiver.SetValue(key, Value);
        }

        /// <summary>
        /// The value is dropped too, so a cleared entry keeps no object alive.
        /// </summary>
        public override void Clear()
        {
            IsSet = false;
            Value = default!;
        }
    }
}

/*
 * Pools image buffers and hands them out, keyed by format, width and height. TryAllocate locks,
 * finds or creates the collection for the key, and reuses the most recently returned entry or
 * allocates a new buffer. It then binds that entry to the caller's Reference. When the reference
 * lets go, CacheEntry.Free calls Return, which puts the entry back in the available list. Cleanup
 * then drops entries older than MaxUnusedEntryAge, evicts the oldest entries beyond
 * MaxUnusedEntriesCount, and removes collections left empty. All cache state, AllocatedMemory,
 * UsedMemory and _cachedEntriesCount is changed only under SyncRoot.
 */
using System;
using System.Collections.Generic;
using Dalledor.Framework;

namespace Dalledor.Imaging
{
    using Math = System.Math;
    public class ImageDataAllocator : IImageDataAllocator, IDisposable
    {
        /// <summary>
        /// Returns a source that builds a new allocator from a snapshot of the given parameters
        /// each time it allocates, and disposes that allocator when freed.
        /// </summary>
        [NotNull]
        public static IValueSource<IImageDataAllocator> CreateValueSource([NotNull] ImageDataAllocatorParameters parameters)
        {
            Verify.Argument.IsNotNull(parameters, "parameters");

            return new ValueSourceImpl(parameters);
        }

        [NotNull]
        public static IValueSource<IImageDataAllocator> CreateValueSource()
        {
            return new ValueSourceImpl();
        }

        /// <summary>
        /// Guards the dictionary, the list, both memory counters and _cachedEntriesCount; every
        /// path that changes them takes this lock first.
        /// </summary>
        [NotNull]
        private object SyncRoot { get; } = new object();

        /// <summary>
        /// Finds a collection by key; _cacheList holds the same collections so Cleanup can walk
        /// them by index and remove them while it iterates.
        /// </summary>
        [NotNull]
        private readonly Dictionary<CacheKey, CachedImageDataCollection> _cache = new Dictionary<CacheKey, CachedImageDataCollection>();

        [NotNull]
        private readonly List<CachedImageDataCollection> _cacheList = new List<CachedImageDataCollection>();

        public ImageDataAllocator([NotNull] ImageDataAllocatorParameters parameters)
        {
            Verify.Argument.IsNotNull(parameters, "parameters");

            // Taking a snapshot means later setter calls on the caller's parameters object do not
            // change this allocator.
            Parameters = new ImageDataAllocatorParametersSnapshot(parameters);
        }

        private ImageDataAllocator([NotNull] ImageDataAllocatorParametersSnapshot parameters)
        {
            Verify.Argument.IsNotNull(parameters, "parameters");

            Parameters = parameters;
        }

        public ImageDataAllocator()
        {
            Parameters = ImageDataAllocatorParametersSnapshot.Default;
        }

        /// <summary>
        /// Holds a fixed copy of every setting, so one allocator sees the same values for its whole
        /// life even though ImageDataAllocatorParameters is mutable.
        /// </summary>
        private sealed class ImageDataAllocatorParametersSnapshot
        {
            private ImageDataAllocatorParametersSnapshot()
            {
                ImageDataBufferAllocator = ImageDataAllocatorParameters.DefaultImageDataBufferAllocator;
                Align = ImageDataAllocatorParameters.DefaultAlign;
                SafetyPadding = ImageDataAllocatorParameters.DefaultSafetyPadding;
                AllocationLimit = ImageDataAllocatorParameters.DefaultAllocationLimit;
                MaxUnusedEntriesCount = ImageDataAllocatorParameters.DefaultMaxUnusedEntriesCount;
                MaxUnusedEntryAge = ImageDataAllocatorParameters.DefaultMaxUnusedEntryAge;
            }

            public ImageDataAllocatorParametersSnapshot(ImageDataAllocatorParameters parameters)
            {
                Verify.Argument.IsNotNull(parameters, "parameters");

                ImageDataBufferAllocator = parameters.ImageDataBufferAllocator;
                Align = parameters.Align;
                SafetyPadding = parameters.SafetyPadding;
                AllocationLimit = parameters.AllocationLimit;
                MaxUnusedEntriesCount = parameters.MaxUnusedEntriesCount;
                MaxUnusedEntryAge = parameters.MaxUnusedEntryAge;
            }

            [NotNull]
            public IImageDataBufferAllocator ImageDataBufferAllocator { get; }

            public int Align { get; }

            public int SafetyPadding { get; }

            public long AllocationLimit { get; }

            public int MaxUnusedEntriesCount { get; }

            public int MaxUnusedEntryAge { get; }

            [NotNull]
            public static ImageDataAllocatorParametersSnapshot Default { get; } = new ImageDataAllocatorParametersSnapshot();
        }

        private ImageDataAllocatorParametersSnapshot Parameters { get; }

        /// <summary>
        /// Bytes of all buffers this allocator still owns, whether in use or idle; AllocationLimit
        /// is checked against it.
        /// </summary>
        public long AllocatedMemory { get; private set; }

        /// <summary>
        /// Bytes of buffers currently handed out. Compressed entries have size 0, so they add
        /// nothing here or to AllocatedMemory.
        /// </summary>
        public long UsedMemory { get; private set; }

        /// <summary>
        /// Number of idle entries across all collections. It goes up in
        /// CachedImageDataCollection.Return and down wherever an idle entry is reused or dropped.
        /// </summary>
        private int _cachedEntriesCount;

        /// <summary>
        /// Rounds an address up to the next multiple of align. For example, address 100 with align
        /// 32 gives (100 + 31) / 32 = 4, and 4 * 32 = 128; an address already on a multiple stays
        /// unchanged.
        /// </summary>
        private static nint AlignPointer(IntPtr pointer, int align)
        {
            long value = pointer.ToInt64();
            value = align * ((value + (align - 1)) / align);
            return new IntPtr(value);
        }

        /// <summary>
        /// Called from CacheEntry.Free when a handed-out image is released; runs under the lock
        /// like allocation.
        /// </summary>
        private void Return([NotNull] CacheEntry entry)
        {
            lock (SyncRoot)
            {
                // Once the allocator is disposed, a returning entry is not pooled; its image is
                // disposed at once.
                if (IsDisposed)
                {
                    entry.Dispose();
                    return;
                }

                CachedImageDataCollection entries = GetEntries(entry.Key);

                entries.Return(entry);
                // A MaxUnusedEntryAge of 0 means nothing is kept for reuse, so the entry just
                // returned is removed and disposed right away.
                if (Parameters.MaxUnusedEntryAge <= 0)
                {
                    entries.RemoveEntry(entry);
                    entry.Dispose();
                }

                Cleanup();
            }
        }

        /// <summary>
        /// Two passes. First it ages out idle entries in every collection. Then, if a count cap is
        /// set, it evicts the globally oldest idle entry one at a time until the count fits.
        /// </summary>
        private void Cleanup()
        {
            int timestamp = Environment.TickCount;

            // Walks backwards so that RemoveAt(i) does not shift entries that have not been
            // visited yet.
            for (int i = _cacheList.Count - 1; i >= 0; i--)
            {
                var entries = _cacheList[i];
                entries.RemoveUnusedEntries(timestamp, Parameters.MaxUnusedEntryAge);
                // A collection with nothing in use and nothing idle is dropped from both the list
                // and the dictionary; GetEntries recreates it on demand.
                if (entries.EntriesInUseCount == 0 && entries.AvailableEntriesCount == 0)
                {
                    _cacheList.RemoveAt(i);
                    _cache.Remove(entries.Key);
                    entries.Dispose();
                }
            }

            // A cap of 0, the default, means there is no limit on the number of idle entries.
            if (Parameters.MaxUnusedEntriesCount > 0)
            {
                while (_cachedEntriesCount > Parameters.MaxUnusedEntriesCount)
                {
                    int idx = 0;
                    CacheEntry entryToRemove = null;
                    // Picks the idle entry with the smallest ReturnTimestamp across all
                    // collections and remembers its list index. This relies on each
                    // GetOldestAvailableEntry returning its collection's oldest entry.
                    for (int i = _cacheList.Count - 1; i >= 0; i--)
                    {
                        if (_cacheList[i].AvailableEntriesCount > 0)
                        {
                            var entry = _cacheList[i].GetOldestAvailableEntry();
                            if (entry != null)
                            {
                                if (entryToRemove == null || entry.ReturnTimestamp < entryToRemove.ReturnTimestamp)
                                {
                                    entryToRemove = entry;
                                    idx = i;
                                }
                            }
                        }
                    }

                    // No collection has an idle entry left, so the count cannot go lower; breaking
                    // here prevents an endless loop.
                    if (entryToRemove == null)
                    {
                        break;
                    }

                    // RemoveEntry lowers AllocatedMemory; the ImageData is disposed here.
                    _cacheList[idx].RemoveEntry(entryToRemove);
                    entryToRemove.Dispose();
                    if (_cacheList[idx].EntriesInUseCount == 0 && _cacheList[idx].AvailableEntriesCount == 0)
                    {
                        var emptyEntries = _cacheList[idx];
                        _cacheList.RemoveAt(idx);
                        _cache.Remove(emptyEntries.Key);
                        emptyEntries.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the collection for the key, creating it and registering it in both the
        /// dictionary and the list if needed. Callers must hold SyncRoot.
        /// </summary>
        [NotNull]
        private CachedImageDataCollection GetEntries(CacheKey key)
        {
            if (!_cache.TryGetValue(key, out CachedImageDataCollection entries))
            {
                entries = new CachedImageDataCollection(this, key);
                _cache.Add(key, entries);
                _cacheList.Add(entries);
            }


            return entries;
        }

        /// <summary>
        /// Returns false, leaving the reference untouched, when the allocator is disposed, when
        /// AllocationLimit would be exceeded, or when the buffer allocator returns null. Otherwise
        /// the reference holds the pooled image.
        /// </summary>
        public bool TryAllocate(Reference<ImageData> imageDataReference, ImageDataFormat format, int width, int height)
        {
            Verify.Argument.IsNotNull(imageDataReference, "imageDataReference");
            Verify.Argument.IsFalse(imageDataReference.IsDisposed, "imageDataReference", "Specified reference is disposed.");
            Verify.Argument.IsNotNull(format, "format");
            Verify.Argument.IsNotNegative(width, "width");
            Verify.Argument.IsNotNegative(height, "height");

            // Width and height of 0 pass the checks, so a zero-sized key is possible.
            var cacheKey = new CacheKey(format, width, height);

            lock (SyncRoot)
            {
                if (IsDisposed)
                {
                    return false;
                }

                CachedImageDataCollection entries = GetEntries(cacheKey);
                var cacheEntry = entries.TryAllocate();
                if (cacheEntry == null)
                {
                    return false;
                }

                // Runs after the entry is taken out of the idle list, so Cleanup cannot evict the
                // entry being handed out.
                Cleanup();

                try
                {
                    imageDataReference.ReferenceValue(cacheEntry);
                }
                catch
                {
                    // If binding the reference throws, the entry goes back to the idle list rather
                    // than staying counted as in use, and the exception is rethrown.
                    entries.Return(cacheEntry);
                    throw;
                }
            }

            return true;
        }

        public bool IsDisposed { get; private set; }

        /// <summary>
        /// The unlocked check is a fast exit; the check is repeated inside the lock because another
        /// thread may finish disposing in between.
        /// </summary>
        public void Dispose()
        {
            if (IsDisposed)
            {
                return;
            }

            lock (SyncRoot)
            {
                if (IsDisposed)
                {
                    return;
                }

                // Disposing a collection frees only its idle entries. Entries still in use are
                // disposed later, when their Return sees that the allocator is disposed.
                foreach (CachedImageDataCollection entries in _cache.Values)
                {
                    entries.Dispose();
                }

                IsDisposed = true;
            }
        }

        /// <summary>
        /// One pooled image. As a value source it always yields the same ImageData, and releasing
        /// it routes back to the owning allocator instead of destroying the image.
        /// </summary>
        private class CacheEntry : ThreadSafeValueSource<ImageData>, IDisposable
        {
            public CacheEntry([NotNull] ImageDataAllocator owner, in CacheKey key, [NotNull] ImageData imageData, int size)
            {
                Owner = owner;
                Key = key;
                ImageData = imageData;
                Size = size;
            }

            [NotNull]
            private ImageDataAllocator Owner { get; }

            public CacheKey Key { get; }

            [NotNull]
            public ImageData ImageData { get; }

            /// <summary>
            /// Bytes charged for this entry in both memory counters; 0 for compressed formats.
            /// </summary>
            public int Size { get; }

            /// <summary>
            /// Environment.TickCount at the last release, used for age-based and count-based
            /// eviction.
            /// </summary>
            public int ReturnTimestamp { get; private set; }

            protected override ImageData Allocate()
            {
                return ImageData;
            }

            /// <summary>
            /// Runs when the referenced value is released. The timestamp is stored before Return so
            /// that Cleanup in Return already sees the new age.
            /// </summary>
            protected override void Free(ImageData value)
            {
                ReturnTimestamp = Environment.TickCount;
                Owner.Return(this);
            }

            public void Dispose()
            {
                ImageData.Dispose();
            }
        }

        /// <summary>
        /// The pool for a single format and size: idle entries ready for reuse, and entries
        /// currently handed out. It also updates the owner's counters, relying on the owner's lock.
        /// </summary>
        private class CachedImageDataCollection: IDisposable
        {
            [NotNull]
            private readonly List<CacheEntry> _availableEntries;

            [NotNull]
            private readonly List<CacheEntry> _entriesInUse;

            public CachedImageDataCollection([NotNull] ImageDataAllocator owner, in CacheKey key)
            {
                Owner = owner;
                Key = key;
                Format = key.Format;
                Width = key.Width;
                Height = key.Height;
                _availableEntries = new List<CacheEntry>();
                _entriesInUse = new List<CacheEntry>();
            }

            public CacheKey Key { get; }

            public ImageDataFormat Format { get; }

            public int Width { get; }

            public int Height { get; }

            public int AvailableEntriesCount => _availableEntries.Count;

            public int EntriesInUseCount => _entriesInUse.Count;

            [NotNull]
            private ImageDataAllocator Owner { get; }

            /// <summary>
            /// Returns null when the limit would be exceeded or the buffer allocator gives null.
            /// Such a failure changes no counters.
            /// </summary>
            [CanBeNull]
            public CacheEntry TryAllocate()
            {
                CacheEntry entry;
                if (_availableEntries.Count > 0)
                {
                    // Reuses the last entry in the idle list, which is the most recently returned
                    // one.
                    int idx = _availableEntries.Count - 1;
                    entry = _availableEntries[idx];
                    _availableEntries.RemoveAt(idx);
                    --Owner._cachedEntriesCount;
                }
                else
                {
                    // Compressed images get no pixel buffer from the allocator, so they have size
                    // 0 and are not subject to AllocationLimit.
                    if (Format.FormatType == ImageDataFormatType.Compressed)
                    {
                        var imageData = new ImageData(ImageDataSlice.Unused, Width, Height, Format);
                        entry = new CacheEntry(Owner, Key, imageData, 0);
                    }
                    else
                    {
                        ImageDataAllocatorParametersSnapshot parameters = Owner.Parameters;
                        // If the buffer allocator's own alignment is not a multiple of the
                        // requested one, its pointers may be misaligned. In that case Align extra
                        // bytes are reserved so the start can be moved up by AlignPointer. For
                        // example, a buffer align of 16 with an Align of 32 gives 16 % 32 = 16, so
                        // the copy path is used; a buffer align of 64 gives 64 % 32 = 0, so no
                        // extra bytes are needed.
                        bool copy = (parameters.ImageDataBufferAllocator.Align % parameters.Align) != 0;
                        int size = ImageDataLayout.GetRequiredCapacity(Format, Width, Height, parameters.Align) + parameters.SafetyPadding + (copy ? parameters.Align : 0);
                        // A limit of 0 means no limit. For example, with a limit of 1000, 800
                        // bytes already allocated and a size of 300, 1100 > 1000, so null is
                        // returned.
                        if (parameters.AllocationLimit != 0 && Owner.AllocatedMemory + size > parameters.AllocationLimit)
                        {
                            return null;
                        }

                        var imageDataBuffer = parameters.ImageDataBufferAllocator.Allocate(size);
                        if (imageDataBuffer == null)
                        {
                            return null;
                        }

                        ImageDataLayout imageDataLayout = ImageDataLayout.Create(copy ? AlignPointer(imageDataBuffer.Pointer, parameters.Align) : imageDataBuffer.Pointer, Format, Width, Height, parameters.Align);
                        var imageData = new ImageData(imageDataBuffer, imageDataLayout.Slice0, imageDataLayout.Slice1, imageDataLayout.Slice2, Width, Height, Format);
                        entry = new CacheEntry(Owner, Key, imageData, size);
                        Owner.AllocatedMemory += size;
                    }
                }

                Owner.UsedMemory += entry.Size;

                _entriesInUse.Add(entry);

                return entry;
            }

            /// <summary>
            /// Moves an entry from in-use to idle and stops charging it as used memory;
            /// AllocatedMemory stays until the entry is actually dropped.
            /// </summary>
            public void Return([NotNull] CacheEntry cacheEntry)
            {
                // After the collection is disposed, a returning entry is uncharged from both
                // counters and destroyed instead of being pooled.
                if (IsDisposed)
                {
                    Owner.AllocatedMemory -= cacheEntry.Size;
                    Owner.UsedMemory -= cacheEntry.Size;
                    cacheEntry.Dispose();
                    return;
                }

                _entriesInUse.Remove(cacheEntry);
                _availableEntries.Add(cacheEntry);
                ++Owner._cachedEntriesCount;

                Owner.UsedMemory -= cacheEntry.Size;
            }

            /// <summary>
            /// Milliseconds from timestamp1 to timestamp2. A smaller later value is treated as a
            /// TickCount wrap and handled by the first branch.
            /// </summary>
            private static int GetDelta(int timestamp1, int timestamp2)
            {
                if (timestamp2 < timestamp1)
                {
                    return Math.Abs(timestamp2 + (int.MaxValue - timestamp1));
                }

                return timestamp2 - timestamp1;
            }

            /// <summary>
            /// Linear scan for the smallest ReturnTimestamp; when timestamps tie, the earlier list
            /// position wins. Returns null when the list is empty.
            /// </summary>
            [CanBeNull]
            public CacheEntry GetOldestAvailableEntry()
            {
                CacheEntry entry = null;
                for (int i = 0; i < _availableEntries.Count; i++)
                {
                    if (entry == null || _availableEntries[i].ReturnTimestamp < entry.ReturnTimestamp)
                    {
                        entry = _availableEntries[i];
                    }
                }

                return entry;
            }

            /// <summary>
            /// Acts only if the entry is idle, lowering AllocatedMemory and the idle count. The
            /// caller still has to dispose the entry.
            /// </summary>
            public void RemoveEntry([NotNull] CacheEntry entry)
            {
                if (_availableEntries.Remove(entry))
                {
                    Owner.AllocatedMemory -= entry.Size;
                    --Owner._cachedEntriesCount;
                }
            }

            /// <summary>
            /// Drops and disposes each idle entry whose age exceeds maxDelta, and returns how many
            /// it dropped. For example, an entry returned at tick 1000, checked at 1150 with the
            /// default of 100, is 150 &gt; 100 old and is dropped.
            /// </summary>
            public int RemoveUnusedEntries(int timestamp, int maxDelta)
            {
                int k = 0;
                for (int i = _availableEntries.Count - 1; i >= 0; i--)
                {
                    CacheEntry entry = _availableEntries[i];
                    if (GetDelta(entry.ReturnTimestamp, timestamp) > maxDelta)
                    {
                        _availableEntries.RemoveAt(i);
                        Owner.AllocatedMemory -= entry.Size;
                        --Owner._cachedEntriesCount;
                        entry.Dispose();
                        k++;
                    }
                }

                return k;
            }

            public bool IsDisposed { get; private set; }

            /// <summary>
            /// Releases only idle entries and marks the collection disposed; in-use entries are
            /// handled by Return once they come back.
            /// </summary>
            public void Dispose()
            {
                if (!IsDisposed)
                {
                    if (_availableEntries.Count > 0)
                    {
                        for (int i = 0; i < _availableEntries.Count; i++)
                        {
                            var entry = _availableEntries[i];
                            entry.Dispose();
                            Owner.AllocatedMemory -= entry.Size;
                            --Owner._cachedEntriesCount;
                        }

                        _availableEntries.Clear();
                    }

                    IsDisposed = true;
                }
            }
        }

        /// <summary>
        /// Dictionary key. Format is compared by reference, so two ImageDataFormat instances with
        /// the same name are different keys.
        /// </summary>
        private readonly struct CacheKey : IEquatable<CacheKey>
        {
            public CacheKey(ImageDataFormat format, int width, int height)
            {
                Format = format;
                Width = width;
                Height = height;
            }

            public ImageDataFormat Format { get; }

            public int Width { get; }

            public int Height { get; }

            public override bool Equals(object obj)
            {
                if (obj is CacheKey cacheKey)
                {
                    return this == cacheKey;
                }

                return false;
            }

            public bool Equals(CacheKey other)
            {
                return this == other;
            }

            public override int GetHashCode()
            {
                // XOR of the three hashes is consistent with ==, since equal keys share the same
                // format instance and the same sizes.
                return Format.GetHashCode() ^ Width.GetHashCode() ^ Height.GetHashCode();
            }

            public static bool operator ==(in CacheKey a, in CacheKey b)
            {
                return ReferenceEquals(a.Format, b.Format) && a.Width == b.Width && a.Height == b.Height;
            }

            public static bool operator !=(in CacheKey a, in CacheKey b)
            {
                return !ReferenceEquals(a.Format, b.Format) || a.Width != b.Width || a.Height != b.Height;
            }

            [NotNull]
            public static IEqualityComparer<CacheKey> EqualityComparer { get; } = new EqualityComparerImpl();

            private sealed class EqualityComparerImpl : IEqualityComparer<CacheKey>
            {
                public bool Equals(CacheKey x, CacheKey y)
                {
                    return x == y;
                }

                public int GetHashCode(CacheKey obj)
                {
                    return obj.Format.GetHashCode() ^ obj.Width.GetHashCode() ^ obj.Height.GetHashCode();
                }
            }
        }

        /// <summary>
        /// Creates a fresh allocator from the stored snapshot each time a value is requested, and
        /// disposes it on release.
        /// </summary>
        private sealed class ValueSourceImpl : ThreadSafeValueSource<IImageDataAllocator>
        {
            public ValueSourceImpl(ImageDataAllocatorParameters parameters)
            {
                Parameters = new ImageDataAllocatorParametersSnapshot(parameters);
            }

            public ValueSourceImpl()
            {
                Parameters = ImageDataAllocatorParametersSnapshot.Default;
            }

            private ImageDataAllocatorParametersSnapshot Parameters { get; }

            protected override IImageDataAllocator Allocate()
            {
                return new ImageDataAllocator(Parameters);
            }

            protected override void Free(IImageDataAllocator value)
            {
                (value as IDisposable)?.Dispose();
            }
        }
    }
}

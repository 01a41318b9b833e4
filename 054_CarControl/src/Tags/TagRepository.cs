/*
 * Holds the current set of tags, lets the whole set be replaced at runtime, and raises TagsChanged
 * after every replacement. Tags found only in the old set are disposed, while an instance carried
 * over into the new set stays usable. Lookup, count and enumeration read whichever collection is
 * current when called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Dalledor;
using CarControl.Framework;
using CarControl.Framework.Tags;
using Dalledor.Diagnostics.Logs;

namespace CarControl.Tags
{
    public sealed class TagRepository : RepositoryBase<ITag>, ITagRepository
    {
        public event EventHandler TagsChanged;

        private void OnTagsChanged()
        {
            TagsChanged?.Invoke(this, EventArgs.Empty);
            Log.Debug(GetType().Name + ": tags collection changed.");
        }

        private static readonly ILog Log = LogManager.GetCurrentClassLog();
        private IReadOnlyCollection<ITag> _collection;

        public TagRepository(IReadOnlyCollection<ITag> collection) : base(collection)
        {
            _collection = collection;
        }

        [NotNull]
        public override IReadOnlyCollection<ITag> Collection
        {
            get { return _collection; }
            set
            {
                Verify.Argument.IsNotNull(value, nameof(value));

                // Exchange swaps atomically and returns the replaced collection, so the disposal
                // below works on exactly what was swapped out.
                var previous = Interlocked.Exchange(ref _collection, value);

                // Tags are matched by reference, not Id: if the old set holds A and B and the new
                // one holds A and a fresh B2, only B is disposed. Assigning the same instance
                // disposes nothing but still raises TagsChanged.
                if (!ReferenceEquals(previous, value) && previous != null  && previous.Count > 0)
                    foreach (var tag in previous)
                        if (_collection.All(d => !ReferenceEquals(tag, d)))
                            tag.Dispose();

                OnTagsChanged();
            }
        }

        public ITag FindById(string id)
        {
            // Returns the first tag whose Id equals id by ordinal comparison, or null when none
            // matches.
            return _collection.Where(tag => tag.Id == id)
                              .FirstOrDefault();
        }

        public int Count => _collection.Count;
        public IEnumerator<ITag> GetEnumerator() => _collection.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

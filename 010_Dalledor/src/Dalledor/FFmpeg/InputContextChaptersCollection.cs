using System.Collections;
using System.Collections.Generic;
using Dalledor.FFmpeg.Common;

namespace Dalledor.FFmpeg
{
    /// <summary>
    /// Collection for easy iteration over <see cref="Chapter"/> that was declared within container metadata.
    /// </summary>
    public sealed unsafe class InputContextChaptersCollection : IReadOnlyList<Chapter>
    {
        /// <summary>
        /// Fixed snapshot taken at open time; never resized.
        /// </summary>
        private readonly Chapter[] _chapters;

        /// <summary>
        /// Builds read-only chapter wrappers over native chapters without taking ownership of them.
        /// </summary>
        private static Chapter[] GetChapters(InputContext inputContext)
        {
            var formatContext = inputContext.Pointer;
            // Zero chapters share one preallocated empty array instead of allocating.
            if (formatContext->nb_chapters == 0)
                return Preallocated<Chapter>.EmptyArray;

            var chaptersCount = (int)formatContext->nb_chapters;
            var chapters = new Chapter[chaptersCount];
            for (int i = 0; i < chapters.Length; i++)
            {
                var avChapter = formatContext->chapters[i];
                chapters[i] = new Chapter(avChapter, false) { IsReadOnly = true };
            }
            return chapters;
        }

        internal InputContextChaptersCollection(InputContext inputContext)
        {
            _chapters = GetChapters(inputContext);
        }

        /// <summary>
        /// Gets chapter by index, throws exception if index is out of bounds.
        /// </summary>
        public Chapter this[int index] => _chapters[index];

        /// <summary>
        /// Gets chapters count.
        /// </summary>
        public int Count => _chapters.Length;

        /// <summary>
        /// Called only by the owning context when it is disposed; chapters are not usable
        /// afterwards.
        /// </summary>
        internal void MarkAsDisposed()
        {
            foreach (var chapter in _chapters)
                chapter.Dispose();
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        public ArrayEnumerator<Chapter> GetEnumerator() => new(_chapters);

        IEnumerator<Chapter> IEnumerable<Chapter>.GetEnumerator() => GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

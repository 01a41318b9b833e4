using FFmpeg;
using System.Collections.Generic;

namespace Dalledor.FFmpeg
{
    /// <summary>
    /// Represents collections of chapters for output context.
    /// </summary>
    public unsafe partial class OutputContextChaptersCollection : IReadOnlyList<Chapter>
    {
        /// <summary>
        /// Chapters are collected in managed memory until applied to the output context. After that
        /// no chapters can be added and the disposition cannot change.
        /// </summary>
        private ChaptersDisposition _disposition;
        /// <summary>
        /// IDs count up from 0 in creation order and are never reused.
        /// </summary>
        private int _chapterId;
        private bool _applied;

        private readonly List<Chapter> _chapters = new List<Chapter>();

        internal OutputContextChaptersCollection(OutputContext outputContext) =>
            OutputContext = outputContext;

        private OutputContext OutputContext { get; }

        /// <summary>
        /// Indicates where the chapters are written.
        /// Can't be written after <see cref="OutputContext.IsHeaderWritten"/>
        /// is <see langword="true"/>, or when chapters are written.
        /// </summary>
        public ChaptersDisposition Disposition
        {
            get => _disposition;

            set
            {
                Verify.State.IsNotDisposed(OutputContext, OutputContext.IsDisposed, "Output context is disposed.");
                Verify.State.IsFalse(OutputContext.IsHeaderWritten, "Cannot change after header is written.");
                Verify.State.IsFalse(_applied, "Chapters are already written.");

                _disposition = value;
            }
        }

        /// <summary>
        /// Number of chapter on this collection.
        /// </summary>
        public int Count => _chapters.Count;

        /// <summary>
        /// Returns chapter metadata by its index.
        /// </summary>
        public Chapter this[int index] => _chapters[index];

        /// <summary>
        /// Creates a new chapter.
        /// </summary>
        public Chapter Create(Rational timeBase, long start, long end)
        {
            Verify.State.IsNotDisposed(OutputContext, OutputContext.IsDisposed, "Output context is disposed.");
            Verify.State.IsFalse(_applied, "Chapters are already written.");

            var pointer = Allocator.AllocateChapter();

            pointer->id = _chapterId++;
            pointer->time_base = timeBase.ToNative();
            pointer->start = start;
            pointer->end = end;

            // true: the wrapper owns the allocated chapter until it is applied.
            var chapter = new Chapter(pointer, true);

            _chapters.Add(chapter);

            return chapter;
        }

        /// <summary>
        /// Gets enumerator for this collection.
        /// </summary>
        public List<Chapter>.Enumerator GetEnumerator() => _chapters.GetEnumerator();
        IEnumerator<Chapter> IEnumerable<Chapter>.GetEnumerator() => _chapters.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => _chapters.GetEnumerator();
    }
}

/*
 * Wraps a native AVSubtitle, exposes its timing fields, and keeps a managed list of wrappers over
 * its rectangles. The pointer is either allocated here and owned, or passed in with an ownership
 * flag. The move methods make a shallow copy of the native fields, including the rects array
 * pointer, and then zero the source, so afterwards the source no longer refers to that rect data.
 * The managed list must follow the native array: moves either carry the list along or rebuild it
 * through UpdateRects.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using FFmpeg;
using Dalledor.FFmpeg.Common;

namespace Dalledor.FFmpeg {
    /// <summary>
    /// Represents a set of text or ASS formatted rectangles.
    /// </summary>
    public partial class Subtitle : DisposableBase {
        #region Fields
        private unsafe AVSubtitle* _subtitle;
        private readonly bool _ownsPointer;
        /// <summary>
        /// The wrappers in this list hold pointers into the native rects array, so the list is only
        /// meaningful while that array is held by this instance's AVSubtitle.
        /// </summary>
        private IReadOnlyList<SubtitleRect> _rects = Preallocated<SubtitleRect>.EmptyArray;
        #endregion

        #region Constructors
        internal unsafe Subtitle(AVSubtitle* subtitle, bool ownsPointer) {
            _subtitle = subtitle;

            _ownsPointer = ownsPointer;
            // When ownsPointer is false the finalizer is suppressed; only owned instances keep it.
            if (!ownsPointer) {
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Allocates new <see cref="Subtitle"/> instance.
        /// </summary>
        public unsafe Subtitle() : this(Allocator.AllocateSubtitle(), true) {

        }
        #endregion

        #region Properties internal API
        internal unsafe AVSubtitle* Pointer => _subtitle;
        #endregion

        #region Properties impl.
        public unsafe uint StartDisplayTime {
            get {
                // Throws once disposed; EndDisplayTime and Timestamp (the native pts) check the
                // same way.
                AVSubtitle* pointer = GetPointerSafe();

                return pointer->start_display_time;
            }
        }

        public unsafe uint EndDisplayTime {
            get {
                AVSubtitle* pointer = GetPointerSafe();

                return pointer->end_display_time;
            }
        }

        public unsafe long Timestamp {
            get {
                AVSubtitle* pointer = GetPointerSafe();

                return pointer->pts;
            }
        }

        public IReadOnlyList<SubtitleRect> Rects => _rects;
        #endregion

        #region Methods internal API
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private unsafe static void CopySubtitleData(AVSubtitle* from, AVSubtitle* to) {
            // Shallow copy: only the rects pointer and its count move, not the rectangles, so both
            // structs share the array until one of them is zeroed.
            to->format = from->format;
            to->start_display_time = from->start_display_time;
            to->end_display_time = from->end_display_time;
            to->num_rects = from->num_rects;
            to->rects = from->rects;
            to->pts = from->pts;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private unsafe static void ZeroSubtitleData(AVSubtitle* subtitle) {
            subtitle->format = 0;
            subtitle->start_display_time = 0;
            subtitle->end_display_time = 0;
            subtitle->num_rects = 0;
            subtitle->rects = default;
            subtitle->pts = 0;
        }
        #endregion

        #region Methods impl.
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private unsafe AVSubtitle* GetPointerSafe() {
            Verify.State.IsNotDisposed(this, IsDisposed);

            return _subtitle;
        }

        /// <summary>
        /// Creates one SubtitleRect per native entry, e.g. num_rects 3 gives wrappers over
        /// rects[0], rects[1] and rects[2]. A count of zero gives the shared empty list.
        /// </summary>
        internal unsafe void UpdateRects() {
            AVSubtitle* subtitle = _subtitle;

            if (subtitle->num_rects > 0) {
                var rects = new SubtitleRect[subtitle->num_rects];

                for (uint i = 0; i < subtitle->num_rects; i++) {
                    AVSubtitleRect* rect = subtitle->rects[i];

                    rects[i] = new SubtitleRect(rect);
                }

                _rects = Array.AsReadOnly(rects);
            } else {
                _rects = Preallocated<SubtitleRect>.EmptyArray;
            }
        }
        #endregion

        #region Public functions
        public unsafe void MoveDataTo(Subtitle subtitle) {
            Verify.Argument.IsNotNull(subtitle, nameof(subtitle));
            Verify.Argument.IsFalse(subtitle.IsDisposed, nameof(subtitle), $"Specified {nameof(subtitle)} is disposed.");
            Verify.State.IsNotDisposed(this, IsDisposed);

            // The target is unreferenced before the copy overwrites its fields, including its own
            // rects pointer.
            subtitle.Unreference();

            CopySubtitleData(_subtitle, subtitle._subtitle);
            // The managed wrappers move together with the native array they point into, so no
            // rebuild is needed.
            subtitle._rects = _rects;

            // After zeroing, the source has num_rects 0 and a default rects pointer, which matches
            // the empty list it is given next.
            ZeroSubtitleData(_subtitle);
            _rects = Preallocated<SubtitleRect>.EmptyArray;
        }

        /// <summary>
        /// Hands this instance's data to a raw AVSubtitle and empties this instance. No managed
        /// list goes with a raw struct, so the wrappers are simply dropped.
        /// </summary>
        internal unsafe void MoveDataTo(AVSubtitle* subtitle) {
            CopySubtitleData(_subtitle, subtitle);

            ZeroSubtitleData(_subtitle);
            _rects = Preallocated<SubtitleRect>.EmptyArray;
        }

        /// <summary>
        /// A raw struct carries no managed wrappers, so after taking its data and zeroing it, the
        /// list is rebuilt from the newly copied native array.
        /// </summary>
        internal unsafe void MoveDataFrom(AVSubtitle* subtitle) {
            CopySubtitleData(subtitle, _subtitle);

            ZeroSubtitleData(subtitle);
            UpdateRects();
        }
        #endregion
    }
}

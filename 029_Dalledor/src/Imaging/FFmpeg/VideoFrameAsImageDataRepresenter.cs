/*
 * Exposes a VideoFrame as ImageData without copying pixels. Each wrapper owns a VideoFrame that
 * takes a reference to the source frame, and its three slices point at that frame's planes.
 * Wrappers are handed out as ValueSourceImpl entries bound into a Reference<ImageData>. When that
 * value is freed, the entry's frame reference is dropped and the entry is pushed back for reuse.
 * The cache holds entries of one format at a time, and _syncRoot guards the cache, _format and the
 * disposed state.
 */
using System;
using System.Collections.Generic;
using Dalledor.FFmpeg;
using Dalledor.Framework;
using Dalledor.Verify;

namespace Dalledor.Imaging.FFmpeg
{
    public sealed class VideoFrameAsImageDataRepresenter : IDisposable
    {
        /// <summary>
        /// Starts with default width, height and slices; Update must run before the data is read.
        /// </summary>
        private sealed class VideoFrameAsImageData : ImageData
        {
            public VideoFrame VideoFrame { get; } = new VideoFrame();

            public VideoFrameAsImageData(ImageDataFormat format) :
            base(default, default, default, default, default, default, format)
            {}

            public void Update(VideoFrame videoFrame)
            {
                // The slices are built from the wrapper's own frame after the reference copy, so
                // they point at buffers this wrapper holds a reference to.
                videoFrame.CopyReferenceTo(VideoFrame);

                Slice0 = new ImageDataSlice(VideoFrame.Data0, VideoFrame.GetLinesize(0));
                Slice1 = new ImageDataSlice(VideoFrame.Data1, VideoFrame.GetLinesize(1));
                Slice2 = new ImageDataSlice(VideoFrame.Data2, VideoFrame.GetLinesize(2));

                Width = VideoFrame.Width;
                Height = VideoFrame.Height;
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    VideoFrame.Dispose();
                }

                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Allocate always yields the one wrapper created with the entry; Free hands the entry back
        /// to the owner instead of disposing it.
        /// </summary>
        private sealed class ValueSourceImpl : ThreadSafeValueSource<ImageData>
        {
            public ValueSourceImpl(VideoFrameAsImageDataRepresenter owner,
                                   ImageDataFormat format)
            {
                Owner = owner;
                Value = new VideoFrameAsImageData(format);
            }

            private VideoFrameAsImageDataRepresenter Owner { get; }

            public VideoFrameAsImageData Value { get; }

            protected override ImageData Allocate() => Value;

            protected override void Free(ImageData value) => Owner.Return(this);
        }

        private readonly object _syncRoot = new();

        private readonly Stack<ValueSourceImpl> _cache = new();
        
        private ImageDataFormat _format;

        private void ClearCache()
        {
            while (_cache.Count > 0)
            {
                _cache.Pop().Value.Dispose();
            }
        }

        private ValueSourceImpl GetEntry(ImageDataFormat format)
        {
            lock (_syncRoot)
            {
                // A format change invalidates every cached entry. For example, with BGR24 entries
                // cached, a YUV420P request disposes them all and switches _format.
                if (_format != format)
                {
                    ClearCache();

                    _format = format;
                }

                // New entries are created whenever the stack is empty, so the number of entries
                // grows with how many are outstanding at once.
                return _cache.Count > 0 ? _cache.Pop() : new ValueSourceImpl(this, format);
            }
        }

        public bool TryRepresentAsImageData(VideoFrame videoFrame,
                                            Reference<ImageData> imageDataReference)
        {
            Argument.IsNotNull(videoFrame,
                               nameof(videoFrame));
            Argument.IsFalse(videoFrame.IsDisposed,
                             nameof(videoFrame),
                             "Specified video frame is disposed.");

            Argument.IsNotNull(imageDataReference,
                               nameof(imageDataReference));
            Argument.IsFalse(imageDataReference.IsDisposed,
                             nameof(imageDataReference),
                             "Specified reference is disposed.");

            // Unmapped pixel formats return false, leaving the caller to copy or convert instead.
            ImageDataFormat? format = videoFrame.PixelFormat.TryConvertToImageDataFormat();

            if (format is null)
            {
                return false;
            }

            ValueSourceImpl entry = GetEntry(format);

            try
            {
                entry.Value.Update(videoFrame);

                imageDataReference.ReferenceValue(entry);
            }
            catch
            {
                // On failure the entry is disposed and never returns to the cache.
                entry.Value.Dispose();

                throw;
            }

            return true;
        }

        private void Return(ValueSourceImpl entry)
        {
            // The frame reference is released before locking, so a cached entry never keeps a
            // frame's buffers alive.
            entry.Value.VideoFrame.Unreference();

            lock (_syncRoot)
            {
                // Entries returned after disposal, or carrying a format that has since been
                // replaced, are disposed rather than cached.
                if (IsDisposed || entry.Value.Format != _format)
                {
                    entry.Value.Dispose();

                    return;
                }

                _cache.Push(entry);
            }
        }
        
        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            // The unlocked check is a fast path; the check inside the lock stops two concurrent
            // calls from both clearing the cache.
            if (IsDisposed)
            {
                return;
            }

            lock (_syncRoot)
            {
                if (IsDisposed)
                {
                    return;
                }

                ClearCache();

                IsDisposed = true;
            }
        }
    }
}

/*
 * Keeps the channels whose frames are gathered alongside an owning channel, mapping each linked
 * channel to a LinkedVideoChannel wrapper in a concurrent dictionary. Add creates the wrapper, and
 * Remove, Clear and Dispose dispose it. GetVideoFramesSnapshot asks every wrapper for its current
 * frame and returns those that produced one as LinkedVideoFrame objects.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Dalledor;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Verify;

namespace Recar2.Core
{
    /// <summary>
    /// Предоставляет реализацию набора видеоканалов, связанного с другим видеоканалом.
    /// </summary>
    internal sealed class VideoChannelLinkedChannels : IVideoChannelLinkedChannels
    {
        #region

        /// <summary>
        /// Связанные видеоканалы.
        /// </summary>
        private readonly ConcurrentDictionary<IVideoChannel, LinkedVideoChannel> _links;

        #endregion

        #region

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="VideoChannelLinkedChannels"/>.
        /// </summary>
        internal VideoChannelLinkedChannels([NotNull] VideoChannel owner)
        {
            Argument.IsNotNull(owner, nameof(owner));

            Owner = owner;

            _links = new ConcurrentDictionary<IVideoChannel, LinkedVideoChannel>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Получает видеоканал, которому принадлежит данный набор.
        /// </summary>
        [NotNull]
        private VideoChannel Owner { get; }

        #endregion

        #region Operations

        /// <summary>
        /// Добавляет указанный видеоканал в набор.
        /// </summary>
        public void Add([NotNull] IVideoChannel videoChannel)
        {
            Argument.IsNotNull(videoChannel, nameof(videoChannel));
            // Self-links are refused by reference comparison with the owner, and a channel that is
            // already linked is rejected before any wrapper is created.
            Argument.IsTrue(videoChannel != Owner, nameof(videoChannel), "Cannot link channel to itself.");

            Argument.IsFalse(_links.ContainsKey(videoChannel), nameof(videoChannel), "Specified channel is already linked.");

            State.IsNotDisposed(this, IsDisposed);

            var link = new LinkedVideoChannel(videoChannel);
            try
            {
                // The ContainsKey check above and this insert are separate steps, so another
                // thread may add the same channel in between; TryAdd then returns false and the
                // unused wrapper is disposed instead of being left behind.
                if (!_links.TryAdd(videoChannel, link))
                {
                    link.Dispose();
                }
            }
            catch
            {
                // If the insert throws, the new wrapper is disposed before the exception
                // propagates, since nothing else refers to it.
                link.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Удаляет указанный видеоканал из набора.
        /// </summary>
        public bool Remove(IVideoChannel videoChannel)
        {
            Argument.IsNotNull(videoChannel, nameof(videoChannel));
            State.IsNotDisposed(this, IsDisposed);

            if (_links.TryRemove(videoChannel, out var link))
            {
                link.Dispose();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Проверяет наличие указанного видеоканала в наборе.
        /// </summary>
        public bool Contains(IVideoChannel videoChannel)
        {
            // Null yields false here instead of reaching the dictionary, which throws on a null
            // key.
            return (videoChannel != null) && _links.ContainsKey(videoChannel);
        }

        /// <summary>
        /// Удаляет все видеоканалы из набора.
        /// </summary>
        public void Clear()
        {
            State.IsNotDisposed(this, IsDisposed);

            // Only entries whose key is among the owner's kernel channels are removed and
            // disposed; TryRemove simply returns false for a channel that is not linked.
            foreach (var videoChannel in Owner.Kernel.VideoChannels)
            {
                if (_links.TryRemove(videoChannel, out var link))
                {
                    link.Dispose();
                }
            }
        }

        [NotNull]
        internal IReadOnlyList<LinkedVideoFrame> GetVideoFramesSnapshot()
        {
            // An empty or disposed set returns the shared NoFrames array without allocating;
            // otherwise a new list holds one frame per link that yielded one.
            if (_links.Count == 0 || IsDisposed)
                return NoFrames;

            var list = new List<LinkedVideoFrame>();
            // Values returns a point-in-time copy, so links added or removed during this loop do
            // not disturb it.
            foreach (var link in _links.Values)
            {
                var frame = TryCreateLinkedVideoFrame(link);
                if (frame != null)
                    list.Add(frame);
            }

            return list;
        }

        private static readonly LinkedVideoFrame[] NoFrames = new LinkedVideoFrame[0];

        private LinkedVideoFrame TryCreateLinkedVideoFrame([NotNull] LinkedVideoChannel link)
        {
            var imageDataReference = new Reference<ImageData>();
            var metadataContainer = new MetadataContainer();

            // On failure the fresh image reference is disposed, and null tells the caller to skip
            // this link.
            if (!link.TryFetchFrame(imageDataReference, metadataContainer, out var frameTime))
            {
                imageDataReference.Dispose();

                return null;
            }

            return new LinkedVideoFrame(link.VideoChannel, imageDataReference, metadataContainer, frameTime);
        }

        #endregion

        #region IReadOnlyCollection<IVideoChannel> Members

        /// <summary>
        /// Возвращает перечислитель, предназначенный для выполнения итерации по коллекции.
        /// </summary>
        public IEnumerator<IVideoChannel> GetEnumerator() => _links.Keys.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// Возвращает количество объектов, содержащихся в коллекции.
        /// </summary>
        public int Count => _links.Count;

        #endregion

        #region IDisposable

        /// <summary>
        /// Получает признак уничтожения данного объекта.
        /// </summary>
        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Освобождает все выделенные для данного объекта ресурсы.
        /// </summary>
        public void Dispose()
        {
            if (!IsDisposed)
            {
                // Wrappers are disposed but the dictionary keeps its entries, so Count and
                // enumeration still report them; Add, Remove and Clear are then stopped by
                // State.IsNotDisposed.
                foreach (var link in _links.Values)
                {
                    link.Dispose();
                }

                IsDisposed = true;
            }
        }

        #endregion
    }
}

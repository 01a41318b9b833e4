using System;
using System.Collections.Generic;
using Dalledor.Verify;

namespace Recar2.Algorithms.MemoryManagement
{
    /// <summary>
    /// Хранилище кадров с независимым временем жизни.
    /// Если на один кадр есть ссылки (на PlateVariant, IMetadataInfo)
    /// , то кадр будет возвращен в пул когда счетчик ссылок будет равен 0.
    /// </summary>
    public sealed class FramesDictionary
    {
        /// <summary>
        /// Keyed by TimeStamp: two frames with equal timestamps count as one, and the second one's
        /// content is never copied.
        /// </summary>
        private readonly Dictionary<DateTime, RefCounter<IFrameInfo>> _frames;
        private readonly IObjectsPool<IFrameInfo> _pool;


        internal int Count
        {
            get { return _frames.Count; }
        }


        public FramesDictionary(IObjectsPool<IFrameInfo> pool)
        {
            Argument.IsNotNull(pool, "pool");

            _frames = new Dictionary<DateTime, RefCounter<IFrameInfo>>();
            _pool = pool;
        }


        public void Clear()
        {
            // Entries are dropped without their objects being returned to the pool.
            _frames.Clear();
        }


        /// <summary>
        /// Если кадр есть, то увеличивает счетчик ссылок, иначе добавляет кадр 
        /// со счетчиком ссылок 1.
        /// </summary>
        /// <param name="frame"> Кадр должен быть заполнен не полностью. 
        /// Когда счетчик ссылок будет равен нулю достаточно поля <see cref="IFrameInfo.TimeStamp"/>. </param>
        /// <returns> Возвращает ссылку на объект. </returns>
        public IFrameInfo AddAndGet(IFrameInfo frame)
        {
            Argument.IsNotNull(frame, "frame");

            RefCounter<IFrameInfo> referenceCounter;
            // A known timestamp only gains a reference. The caller gets the stored pooled copy,
            // not its own frame.
            if (_frames.TryGetValue(frame.TimeStamp, out referenceCounter))
            {
                ++referenceCounter.ReferenceCount;
            }
            else
            {
                // The pooled object receives a copy of the incoming frame, so the caller's frame
                // is not kept.
                referenceCounter = new RefCounter<IFrameInfo>(_pool.Take()) { ReferenceCount = 1 };
                _frames.Add(frame.TimeStamp, referenceCounter);
                frame.CopyTo(referenceCounter.Value);
            }

            return referenceCounter.Value;
        }


        /// <summary>
        /// Уменьшить счетчик ссылок. Если равен 0, то удалить кадр и вернуть в пул. 
        /// </summary>
        public void Remove(IFrameInfo frame)
        {
            Argument.IsNotNull(frame, "frame");

            RefCounter<IFrameInfo> referenceCounter;
            // Looked up by timestamp alone. Frames that were never added, or were already
            // released, are ignored.
            if (_frames.TryGetValue(frame.TimeStamp, out referenceCounter))
            {
                referenceCounter.ReferenceCount--;
                if (referenceCounter.ReferenceCount == 0)
                {
                    _frames.Remove(frame.TimeStamp);
                    // Once returned, the object may be handed out again by Take, so holders must
                    // not keep using it.
                    _pool.Return(referenceCounter.Value);
                }
            }
        }
    }
}

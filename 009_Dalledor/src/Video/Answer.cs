/*
 * Serializable, immutable holder that wraps one pack of any type and exposes it read-only through
 * Pack.
 */
using System;

namespace Dalledor.Video
{
    [Serializable]
    public class Answer<TPack>
    {
        private readonly TPack _pack;

        public Answer(TPack pack)
        {
            _pack = pack;
        }

        public TPack Pack
        {
            get { return _pack; }
        }
    }
}

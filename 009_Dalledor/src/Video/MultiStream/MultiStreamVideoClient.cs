/*
 * Receives multi-stream packs from a network client and routes each one to the video source
 * registered for its stream id. Sources are made with CreateVideoSource, and the dictionary lock
 * covers both registration on the caller's thread and lookup inside the receive event.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Dalledor.Imaging.Compressors;

namespace Dalledor.Video.MultiStream
{
    public sealed class MultiStreamVideoClient : IDisposable
    {
        private readonly AsyncNetClient<MultiStreamMatrixPack> _client;
        private readonly Dictionary<int, MultiStreamVideoSource> _sources = new Dictionary<int, MultiStreamVideoSource>();

        public MultiStreamVideoClient(MultiCompressor compressor)
        {
            _client = new AsyncNetClient<MultiStreamMatrixPack>(new MultiStreamMatrixSerializer(compressor));
            _client.DataReceived += ClientOnDataReceived;
        }

        public void Dispose()
        {
            _client.Dispose();
        }

        public IVideoSource CreateVideoSource(Int32 streamId)
        {
            var videoSurface = new MultiStreamVideoSource();
            lock (_sources)
            {
                // Dictionary.Add throws ArgumentException when the stream id is already
                // registered, so each id maps to exactly one source.
                _sources.Add(streamId, videoSurface);
            }
            return videoSurface;
        }

        public void Start(IPEndPoint serverEP)
        {
            _client.Start(serverEP);
        }

        public void Stop()
        {
            _client.Stop();
        }

        private void ClientOnDataReceived(object sender, DataReceivedEventArgs<MultiStreamMatrixPack> args)
        {
            var pack = args.Pack;
            MultiStreamVideoSource videoSurface;
            lock (_sources)
            {
                // Packs whose stream id has no registered source are dropped; delivery happens
                // outside the lock.
                if (!_sources.TryGetValue(pack.StreamId, out videoSurface))
                    return;
            }
            videoSurface.SendMatrixPack(args.Pack);
        }
    }
}

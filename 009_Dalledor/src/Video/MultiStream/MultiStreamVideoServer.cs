/*
 * Sends frames from several video sources over one network server, each tagged with a stream id.
 * Attaching a source gives it its own Matrix to fill. Each later MatrixUpdated event then sends
 * that same matrix with the event's time stamp. Dispose unsubscribes and detaches every source
 * before it disposes the server.
 */
using System;
using System.Collections.Generic;
using Dalledor.Imaging;
using Dalledor.Imaging.Compressors;
using Dalledor.Verify;

namespace Dalledor.Video.MultiStream
{
    public sealed class MultiStreamVideoServer : IDisposable
    {
        private readonly AsyncNetServer<MultiStreamMatrixPack> _server;
        /// <summary>
        /// Maps each attached source to a pack holding its stream id and matrix; every update
        /// builds a fresh pack from these instead of changing the stored one.
        /// </summary>
        private readonly Dictionary<IVideoSource, MultiStreamMatrixPack> _sources = new Dictionary<IVideoSource, MultiStreamMatrixPack>();

        public MultiStreamVideoServer(MultiCompressor compressor)
        {
            _server = new AsyncNetServer<MultiStreamMatrixPack>(new MultiStreamMatrixSerializer(compressor));
        }

        public void Dispose()
        {
            lock (_sources)
            {
                foreach (var pair in _sources)
                {
                    pair.Key.MatrixUpdated -= SourceOnMatrixUpdated;
                    pair.Key.DetachMatrix(pair.Value.Matrix);
                }
            }

            _server.Dispose();
        }

        public void AttachVideoSource(Int32 streamId, IVideoSource source)
        {
            Argument.IsNotNull(source, nameof(source));

            var matrix = new Matrix();
            source.AttachMatrix(matrix);

            source.MatrixUpdated += SourceOnMatrixUpdated;
            lock (_sources)
            {
                // Only the stream id and matrix of this entry are read later; each sent pack takes
                // its time stamp from the update event.
                _sources.Add(source, new MultiStreamMatrixPack(streamId, matrix, DateTime.MinValue));
            }
        }

        public void Start(Int32 port)
        {
            _server.Start(port);
        }

        public void Stop()
        {
            _server.Stop();
        }

        private void SourceOnMatrixUpdated(object sender, MatrixUpdatedEventArgs args)
        {
            var source = (IVideoSource) sender;
            MultiStreamMatrixPack pack;
            lock (_sources)
            {
                // The indexer throws KeyNotFoundException for a sender that was never attached.
                pack = _sources[source];
            }
            var packNew = new MultiStreamMatrixPack(pack.StreamId, pack.Matrix, args.TimeStamp);
            _server.Send(packNew);
        }
    }
}

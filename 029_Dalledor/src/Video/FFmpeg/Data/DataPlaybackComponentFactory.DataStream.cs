/*
 * Connects a playback pipeline to callback subscribers. The constructor registers a data playback
 * component factory with the image source's playback configuration, and Dispose removes it again.
 * Renderers made by that factory call Publish. Subscribe stores a callback and returns a token
 * whose disposal removes it. Publish fills one shared metadata container, calls each callback with
 * it, then resets it.
 */
using System;
using System.Threading;
using Dalledor.FFmpeg;
using Dalledor.FFmpeg.Common;
using Dalledor.FFmpeg.Data;
using Dalledor.Framework;

namespace Dalledor.Video.FFmpeg.Data
{
    partial class ImageSourceDataReceiverExtension<TImageSource, T>
    { 
        private sealed class DataStreamImpl : DisposableBase, IDataStream<T>
        {
            private readonly DataPlaybackComponentFactory<T> _factory;
            private readonly MetadataContainer _metadataContainer;
            /// <summary>
            /// Null until the first Subscribe; Publish reads it once into a local before
            /// delivering.
            /// </summary>
            private Dalledor.Framework.DataReceivedDelegate<T>[] _subscriptions;

            public DataStreamImpl(
                IImageSource imageSource,
                IDataParserFactory<T> dataParserFactory,
                IPacketInfoProvider packetInfoProvider,
                IDataStreamMetadataProvider<T> metadataProvider)
            {
                Verify.Argument.IsNotNull(imageSource, nameof(imageSource));
                Verify.Argument.IsNotNull(dataParserFactory, nameof(dataParserFactory));
                Verify.Argument.IsNotNull(packetInfoProvider, nameof(packetInfoProvider));
                Verify.Argument.IsNotNull(metadataProvider, nameof(metadataProvider));

                ImageSource = imageSource;
                MetadataProvider = metadataProvider; 

                _metadataContainer = new MetadataContainer();
                // Passing this to the renderer factory is what routes rendered data back into
                // Publish.
                _factory = new DataPlaybackComponentFactory<T>(
                    dataParserFactory,
                    new DataRendererFactoryImpl(this),
                    packetInfoProvider);

                // A false result from Invoke is treated as the service being unavailable, so
                // construction fails instead of yielding a stream that would never receive data.
                if (!imageSource.Services.Invoke<IPlaybackComponentsConfiguration>(svc => svc.Add(_factory), null))
                    throw new NotSupportedException($"Image source must support {nameof(IPlaybackComponentsConfiguration)}.");
            }

            private IImageSource ImageSource { get; }

            private IDataStreamMetadataProvider<T> MetadataProvider { get; }

            public IDisposable Subscribe(Dalledor.Framework.DataReceivedDelegate<T> onDataReceived)
            {
                Verify.Argument.IsNotNull(onDataReceived, nameof(onDataReceived));
                // Only new subscriptions are refused after disposal; Unsubscribe has no such
                // check, so existing tokens can still be disposed later.
                Verify.State.IsNotDisposed(this, IsDisposed);

                Dalledor.Framework.ImmutableArray.Add(ref _subscriptions, onDataReceived);

                return new SubscriptionToken(this, onDataReceived);
            }

            private void Unsubscribe(Dalledor.Framework.DataReceivedDelegate<T> onDataReceived) =>
                Dalledor.Framework.ImmutableArray.Remove(ref _subscriptions, onDataReceived);

            public void Publish(IPacketInfo packetInfo, T data)
            {
                Verify.Argument.IsNotNull(packetInfo, nameof(packetInfo));

                // The field is read once, so one packet is delivered to a single list of
                // callbacks.
                var callbacks = _subscriptions;
                // Returning early when nobody listens also skips the metadata work.
                if (callbacks == null || callbacks.Length == 0)
                    return;

                // The container is filled once per packet and passed to every callback, so its
                // contents are only valid during the call.
                MetadataProvider.FillMetadata(_metadataContainer, packetInfo, data);
                try
                {
                    foreach (var onDataReceived in callbacks)
                    {
                        onDataReceived(data, _metadataContainer);
                    }
                }
                finally
                {
                    // Resetting in finally means a throwing callback does not leave this packet's
                    // metadata for the next one; the exception still propagates, and the remaining
                    // callbacks are skipped.
                    _metadataContainer.Reset(true);
                }
            }

            private sealed class SubscriptionToken : IDisposable
            {
                private readonly DataStreamImpl _owner;
                private Dalledor.Framework.DataReceivedDelegate<T> _onDataReceived;

                public SubscriptionToken(DataStreamImpl owner, Dalledor.Framework.DataReceivedDelegate<T> onDataReceived)
                {
                    _owner = owner;
                    _onDataReceived = onDataReceived;
                }

                public void Dispose()
                {
                    // Exchange lets only the first Dispose call, even across threads, obtain the
                    // callback and unsubscribe; later calls see null and do nothing.
                    var callback = Interlocked.Exchange(ref _onDataReceived, null);
                    if (callback != null)
                        _owner.Unsubscribe(callback);
                }
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    // This mirrors the registration in the constructor; the result of Invoke is
                    // ignored here.
                    ImageSource.Services.Invoke<IPlaybackComponentsConfiguration>(svc => svc.Remove(_factory), null);
                }
            }
        }
    }
}

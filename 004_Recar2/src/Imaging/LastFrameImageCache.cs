/*
 * Keeps the most recent transformed frame and its metadata for each video channel, indexed by the
 * channel's position in the list given at construction. Each CacheEntry subscribes to its
 * channel's transformed stream and, under its own lock, copies every incoming frame and its
 * metadata over the previous ones. TryGetLastFrame copies the held frame out under the same lock.
 * Disposing the cache disposes every entry, which ends its subscription and releases the held
 * frame.
 */
using Dalledor;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Video;
using Recar2.Core;
using System.Collections.Generic;


namespace Recar2.Imaging
{


    internal sealed class LastFrameImageCache : ILastFrameImageCache
    {


        public LastFrameImageCache( IReadOnlyList<IVideoChannel> videoChannels )
        {
            Verify.Argument.IsNotNull( videoChannels, nameof( videoChannels ) );

            _entries = new CacheEntry[ videoChannels.Count ];

            for ( var i = 0 ; i < videoChannels.Count ; ++i )
            {
                _entries[ i ] = new CacheEntry( videoChannels[ i ] );
            }
        }




        public bool TryGetLastFrame( int videoChannelId, Reference<ImageData> imageData = null, IMetadataReceiver metadata = null )
        {
            // Ids outside 0 to Count−1 return false instead of throwing; with three channels, id 3
            // gives false.
            if ( videoChannelId < 0 || videoChannelId >= _entries.Length )
            {
                return false;
            }


            // Passing null for both outputs lets a caller only test whether a frame has arrived.
            return this._entries[ videoChannelId ].TryCopyTo( imageData, metadata );
        }


        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            // A second Dispose call does nothing.
            if ( !IsDisposed )
            {
                for ( var i = 0 ; i < _entries.Length ; ++i )
                {
                    _entries[ i ].Dispose();
                }

                IsDisposed = true;
            }
        }


        private readonly CacheEntry[] _entries;





        private sealed class CacheEntry : System.IDisposable
        {


            public CacheEntry( IVideoChannel videoChannel )
            {
                Verify.Argument.IsNotNull( videoChannel, nameof( videoChannel ) );

                // All fields are set before subscribing, because frames may be delivered as soon
                // as the subscription exists.
                this.SyncRoot = new object();
                this.FrameImageDataReference = new Reference<ImageData>();
                this.FrameMetadata = new MetadataContainer();


                this.Subscription = videoChannel.VideoStreams.Transformed.Subscribe( OnFrameReceived );
            }


            private System.IDisposable Subscription { get; set; }

            private object SyncRoot { get; }

            private Reference<ImageData> FrameImageDataReference { get; }

            private MetadataContainer FrameMetadata { get; }



            private void OnFrameReceived( IReadOnlyReference<ImageData> frameImageDataReference, IMetadataProvider frameMetadataProvider )
            {
                lock ( this.SyncRoot )
                {
                    // Frames arriving after Dispose has released the reference are dropped here.
                    if ( FrameImageDataReference.IsDisposed )
                    {
                        return;
                    }

                    frameImageDataReference.CopyTo( FrameImageDataReference );
                    frameMetadataProvider.CopyTo( FrameMetadata, true );
                }
            }





            public bool TryCopyTo( Reference<ImageData> imageData, IMetadataReceiver metadata )
            {
                lock ( this.SyncRoot )
                {
                    // No frame has been received yet, so the outputs are left as they are.
                    if ( !FrameImageDataReference.HasValue )
                    {
                        return false;
                    }

                    if ( imageData != null )
                    {
                        FrameImageDataReference.CopyTo( imageData );
                    }

                    if ( metadata != null )
                    {
                        FrameMetadata.CopyTo( metadata, true );
                    }


                    return true;
                }
            }



            public void Reset()
            {
                lock ( this.SyncRoot )
                {
                    if ( !FrameImageDataReference.IsDisposed )
                    {
                        // Drops the held frame but keeps the subscription.
                        FrameImageDataReference.UnreferenceValue();
                    }
                }
            }


            public void Dispose()
            {
                lock ( this.SyncRoot )
                {
                    // Ending the subscription first stops new frames. A callback already waiting
                    // on the lock then sees the disposed reference and returns.
                    if ( this.Subscription != null )
                    {
                        this.Subscription.Dispose();
                        this.Subscription = null;
                    }


                    FrameImageDataReference.Dispose();
                }
            }


        }


    }


}

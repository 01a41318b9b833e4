/*
 * Stores and restores the Basler-specific parameters of a BaslerSource next to the IP camera
 * settings handled by the base class. Save writes Mode, a Resolution child with Width and Height,
 * then stream name, indexes and mime; Load reads the same keys, so the names must stay in step
 * between the two methods. Loading writes onto the Params object the source already holds instead
 * of creating a new one.
 */
using System;
using Dalledor.Storage;

namespace Dalledor.Video
{
    [Obsolete]
    public class BaslerSourceConfiguration :
        IPCameraSourceConfiguration<BaslerSource>
    {
        protected override void SaveAdditionalConfiguration(BaslerSource videoSource, IObjectStorageWriter writer)
        {
            writer.WriteParameter( "Mode", videoSource.Params.Mode );

            // Resolution is nested as its own child object and is closed before the remaining
            // parameters are written to the parent.
            var sub = writer.BeginChildObject( "Resolution" );

            sub.WriteParameter( "Width", videoSource.Params.Resolution.Width );
            sub.WriteParameter( "Height", videoSource.Params.Resolution.Height );

            writer.EndChildObject( sub );


            // The string values go under an extra "Value" name, and Load reads them with the same
            // pair.
            writer.WriteParameter( "StreamName", "Value", videoSource.Params.StreamName );
            writer.WriteParameter( "StreamIndex", videoSource.Params.StreamIndex );
            writer.WriteParameter( "BufferIndex", videoSource.Params.BufferIndex );
            writer.WriteParameter( "Mime", "Value", videoSource.Params.Mime );
        }

        protected override void LoadAdditionalConfiguration(BaslerSource videoSource, IObjectStorageReader reader)
        { 
            // Each missing value falls back to the BaslerSource constructor defaults: Live,
            // 320x240, "stream 0", index 0, buffer 0, image/jpeg.
            videoSource.Params.Mode = reader.TryReadParameter( "Mode", BaslerMode.Live );

            var sub = reader.TryGetChildStorage( "Resolution" );
            int width = 320;
            int height = 240;

            // A missing Resolution child leaves 320x240; a child lacking only one dimension falls
            // back for that dimension alone.
            if( sub != null )
            {
                width = sub.TryReadParameter( "Width", 320 );
                height = sub.TryReadParameter( "Height", 240 );
            }

            videoSource.Params.Resolution = new Resolution( width , height );


            videoSource.Params.StreamName = reader.TryReadParameter( "StreamName", "Value", "stream 0" );
            videoSource.Params.StreamIndex = reader.TryReadParameter( "StreamIndex", 0 );
            videoSource.Params.BufferIndex = reader.TryReadParameter( "BufferIndex", 0 );
            videoSource.Params.Mime = reader.TryReadParameter( "Mime", "Value", "image/jpeg" );

        }
    }
}

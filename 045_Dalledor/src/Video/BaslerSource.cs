/*
 * Basler variant of an IP camera source: it fixes the stream type to MJPG and derives its image
 * request path from the current BaslerParams.
 */
using System;

namespace Dalledor.Video
{
    [Obsolete]
    public class BaslerSource : IPCameraSource
    {
        private BaslerParams _params;
        
        public BaslerParams Params 
        {
            get { return _params; }
            set
            {
                _params = value;
                // Each assignment rebuilds ImageScript, so value must not be null; with the
                // constructor defaults the path becomes cgi-bin/mjpeg?buffer=0&mode=Live.
                ImageScript.SetValue( _params.ConnectionString() );
            }
        }

        public BaslerSource()
            : base()
        {
            _streamType.SetValue(Dalledor.Video.StreamType.MJPG);

            Params = new BaslerParams
            {
                BufferIndex = 0,
                Mime = "image/jpeg",
                Mode = BaslerMode.Live,
                Resolution = new Resolution( 320, 240 ),
                StreamIndex = 0,
                StreamName = "stream 0"
            };
        }
    }
}

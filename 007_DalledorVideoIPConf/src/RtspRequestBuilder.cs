/*
 * Preconfigures the request line for RTSP/1.0 and exposes the CSeq header as an integer. A missing
 * or unparseable CSeq reads as 0.
 */
using System.Globalization;

namespace Dalledor.Video.IPConf
{
    class RtspRequestBuilder : RequestBuilder
    {
        public RtspRequestBuilder()
        {
            Protocol = "RTSP";
            ProtocolVersion = "1.0";
        }

        public int CSeq
        {
            get
            {
                var header = GetHeader("CSeq");
                if (header == null) return 0;
                if (!int.TryParse(header.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v)) return 0;
                return v;
            }
            set
            {
                // Setting it overwrites the first CSeq header, or adds one if none exists.
                GetOrAddHeader("CSeq").Value = value.ToString(CultureInfo.InvariantCulture);
            }
        }
    }
}

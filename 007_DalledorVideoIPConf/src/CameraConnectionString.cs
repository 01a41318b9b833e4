using System;
using System.Linq;
using System.Text;
using Dalledor;

namespace Dalledor.Video.IPConf
{
    /// <summary>
    /// Represents an entry in a camera URL database.
    /// </summary>
    public sealed class CameraConnectionString
    {
        public CameraConnectionString(
            string protocol,
            int? port,
            string relativeUrl,
            string preferredSource)
        {
            Protocol = protocol;
            Port = port;
            RelativeUrl = relativeUrl;
            PreferredSource = preferredSource;
        }

        /// <summary>
        /// Gets a reference to a camera model associated with the URL.
        /// </summary>
        public CameraModel CameraModel { get; internal set; }

        /// <summary>
        /// Gets a port part of the connection string.
        /// </summary>
        public int? Port { get; }

        /// <summary>
        /// Gets a relative URL part of the connection string.
        /// </summary>
        public string RelativeUrl { get; }

        public string Protocol { get; }

        public string PreferredSource { get; }

        public override string ToString()
        {
            return RelativeUrl;
        }

        public string BuildFullConnectionString(string address)
        {
            var strb = new StringBuilder();
            strb.Append(Protocol);
            strb.Append("://");
            strb.Append(address);
            if (Port != null)
            {
                strb.Append(":");
                strb.Append(Port.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }

            if (!RelativeUrl.StartsWith("/"))
                strb.Append("/");
            strb.Append(RelativeUrl);

            return strb.ToString();
        }
    }
}

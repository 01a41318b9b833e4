/*
 * Loads and saves a NetClientVideoSource's endpoint in object storage, under a child named
 * EndPoint that holds Address as text and Port as an integer.
 */
using System.Net;
using Dalledor.Storage;

namespace Dalledor.Video
{
    public sealed class NetClientVideoSourceConfiguration : VideoSourceConfiguration<NetClientVideoSource>
    {
        public NetClientVideoSourceConfiguration()
            : base(false)
        {
        }

        protected override void LoadVideoSourceConfigurationCore(NetClientVideoSource videoSource, IObjectStorageReader reader)
        {
            var childStorage = reader.TryGetChildStorage("EndPoint");
            if (childStorage != null)
            {
                var str = childStorage.TryReadParameter("Address", "Value", "127.0.0.1");
                int port = childStorage.TryReadParameter("Port", 0);

                IPAddress address;
                // An address that doesn't parse sets the endpoint to null, as a missing EndPoint
                // child does.
                if (IPAddress.TryParse(str, out address))
                {
                    videoSource.ClientIPEndPoint = new IPEndPoint(address, port);
                }
                else
                {
                    videoSource.ClientIPEndPoint = null;
                }
            }
            else
            {
                videoSource.ClientIPEndPoint = null;
            }
        }

        protected override void SaveVideoSourceConfigurationCore(NetClientVideoSource videoSource, IObjectStorageWriter writer)
        {
            var ndEP = videoSource.ClientIPEndPoint;
            // With a null endpoint nothing is written, so a later load finds no child and sets
            // null again.
            if (ndEP != null)
            {
                var childStorage = writer.BeginChildObject("EndPoint");
                childStorage.WriteParameter("Address", ndEP.Address.ToString());
                childStorage.WriteParameter("Port", ndEP.Port);
                writer.EndChildObject(childStorage);
            }
        }
    }
}

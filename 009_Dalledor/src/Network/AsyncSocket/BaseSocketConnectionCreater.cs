/*
 * Base for objects that produce connections for a host, such as listeners. Each one keeps its
 * owning host, a display name and a local endpoint. The host calls Start and Stop from
 * StartCreators and StopCreators and disposes the creater after stopping it. After disposal the
 * properties throw ObjectDisposedException.
 */
using System.Net;

namespace Dalledor.Network.AsyncSocket
{
    public abstract class BaseSocketConnectionCreater : Disposable, ISocketConnectionCreator
    {
        readonly BaseSocketConnectionHost _host;
        readonly string _name;
        readonly IPEndPoint _local;

        public BaseSocketConnectionHost Host { get { CheckDisposedWithException(); return _host; } }

        public string Name { get { CheckDisposedWithException(); return _name; } }

        protected IPEndPoint InternalLocalEndPoint { get { CheckDisposedWithException(); return _local; } }

        /// <summary>
        /// Host and local endpoint are required. The name is not checked and may be null, and
        /// ToString returns it unchanged.
        /// </summary>
        protected BaseSocketConnectionCreater( BaseSocketConnectionHost host, string name, IPEndPoint local )
        {
            Verify.Argument.IsNotNull( host, "host" );
            Verify.Argument.IsNotNull( local, "local" );

            _host  = host;
            _local = local;
            _name  = name;
        }

        protected override void Dispose( bool finalizable )
        {
            base.Dispose( finalizable );
        }

        public abstract void Start();

        public abstract void Stop();

        public override string ToString() { return _name; }
    }
}

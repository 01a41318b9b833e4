/*
 * Declares the contracts for camera address scanning and the providers it draws on. Each
 * IServiceScanner gets an IAddressScanContext holding the target address, its auth settings and
 * its options, and it reads and stores results by class type through that context.
 * IAddressScanResult exposes the address together with its collected results. Other interfaces
 * supply a camera model, connection strings, device information, an address-in-use check and RTSP
 * auth handling.
 */
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;



namespace Dalledor.Video.IPConf
{
    public interface IIPAddressTester
    {
        bool IsInUse(IPAddress address);
    }
}


namespace Dalledor.Video.IPConf
{
    public interface ICameraModelProvider
    {
        CameraModel CameraModel
        {
            get;
        }

    }
}
namespace Dalledor.Video.IPConf
{
    public interface IConnectionStringsProvider
    {
        IReadOnlyList<CameraConnectionString> ConnectionStrings { 
            get; 
        }

    }
}
namespace Dalledor.Video.IPConf
{
    public interface IDeviceInformationProvider
    {
        IReadOnlyList<DeviceInformationValue> DeviceInformation
        {
            get;
        }

    }

}
namespace Dalledor.Video.IPConf
{
    internal interface IAuthHandler
    {
        string Schema { 
            get; 
        }
        /// <summary>
        /// Receives an RTSP response and the request builder, so the handler for the scheme named
        /// by Schema can update the request.
        /// </summary>
        void Handle(RtspResponse response, RequestBuilder request);
    }
}

namespace Dalledor.Video.IPConf
{
    public interface IServiceScanner
    {
        string Name { get; }
        /// <summary>
        /// Scans the context's address as an asynchronous task, and the cancellation token allows
        /// the scan to be stopped.
        /// </summary>
        Task ScanAsync(IAddressScanContext context, CancellationToken cancellationToken);
    }
}

namespace Dalledor.Video.IPConf
{
    public interface IAddressScanContext
    {
        IPAddress Address
        {
            get;
        }
        AddressScanAuth Auth
        {
            get;
        }
        AddressScanOptions Options
        {
            get;
        }
        /// <summary>
        /// The nullable return lets callers get null when no result of type T is stored.
        /// </summary>
        T? GetResult<T>() where T : class;
        void SetResult<T>(T result) where T : class;
    }
}

namespace Dalledor.Video.IPConf
{
    public interface IAddressScanResult
    {
        IPAddress Address
        {
            get;
        }
        IEnumerable Results
        {
            get;
        }

        /// <summary>
        /// Unlike the scan context, this returns a non-nullable T.
        /// </summary>
        T GetResult<T>()
            where T : class;
    }
}

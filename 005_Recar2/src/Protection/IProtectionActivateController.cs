/*
 * Provides the product number, version and licence streams, an expiry callback, and an activation
 * call that outputs a serial number and may update the proxy credentials.
 */
using System;
using System.IO;

namespace Recar2.Protection
{
    public interface IProtectionActivateController
    {
        byte ProductNumber { get; }

        byte ProductVersion { get; }

        Stream License { get; }

        Stream Grdvd { get; }

        void Expired(TimeSpan limitTime);

        bool Activation(out string serialNumber, ref string proxyName, ref string proxyPassword);
    }
}

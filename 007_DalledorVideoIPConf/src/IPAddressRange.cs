/*
 * Represents an inclusive range of IP addresses that can be counted and enumerated. The
 * constructor checks the order of the two endpoints and precomputes Count from their byte
 * difference. Enumeration walks from Start to End by adding one with carry. GetCurrentSubnet
 * derives a range from the first active IPv4 address of the machine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Dalledor;

namespace Dalledor.Video.IPConf
{
    public sealed class IPAddressRange : IReadOnlyCollection<IPAddress>
    {
        /// <summary>
        /// Creates a range of IP addresses of the current subnet.
        /// </summary>
        /// <returns>An instance of <see cref="IPAddressRange"/> or null.</returns>
        public static IPAddressRange GetCurrentSubnet()
        {
            var interfaces = NetworkInterface.GetAllNetworkInterfaces();
            foreach (var net in interfaces)
            {
                if (net.NetworkInterfaceType == NetworkInterfaceType.Loopback ||
                    net.OperationalStatus != OperationalStatus.Up)
                {
                    continue;
                }

                var props = net.GetIPProperties();
                foreach (var address in props.UnicastAddresses)
                {
                    if (address.Address.AddressFamily != AddressFamily.InterNetwork)
                        continue;

                    var tmp = address.Address.GetAddressBytes();
                    var start = (byte[]) tmp.Clone();
                    var end = (byte[]) tmp.Clone();
                    start[start.Length - 1] = 1;
                    end[end.Length - 1] = 254;
                    return new IPAddressRange(new IPAddress(start), new IPAddress(end));
                }
            }

            return null;
        }

        public static IPAddressRange Single(IPAddress address)
        {
            return new IPAddressRange(address, address);
        }

        public IPAddressRange(IPAddress start, IPAddress end)
        {
            Start = start;
            End = end;

            var astart = start.GetAddressBytes();
            var aend = end.GetAddressBytes();

            // Compares bytes from the most significant one. The first byte where End is larger
            // proves the order, and the first where it is smaller throws; equal addresses are
            // allowed.
            for (var i = 0; i < astart.Length; ++i)
            {
                if (aend[i] < astart[i])
                    throw new ArgumentException("End address must be >= start.", nameof(end));

                if (aend[i] > astart[i])
                {
                    break;
                }
            }

            var count = 0;
            for (var i = 0; i < astart.Length; ++i)
            {
                count *= 256;
                count += aend[i] - astart[i];
            }

            ++count;

            Count = count;
        }

        /// <summary>
        /// Gets a first IP address of the range.
        /// </summary>
        public IPAddress Start { get; }
        /// <summary>
        /// Gets a last IP address of the range.
        /// </summary>
        public IPAddress End { get; }
        /// <summary>
        /// Gets a number of IP addresses in the range.
        /// </summary>
        public int Count { get; }

        public IEnumerator<IPAddress> GetEnumerator()
        {
            var address = Start;
            do
            {
                yield return address;
                // Checking End after yielding makes the range inclusive and ends a single-address
                // range after one item.
                if (End.Equals(address))
                    break;
                address = Increment(address);
            } while (address != null);

            yield break;
        }

        private static IPAddress Increment(IPAddress address)
        {
            var bytes = address.GetAddressBytes();
            for (var i = bytes.Length - 1; i >= 0; --i)
            {
                if (bytes[i] == 255)
                {
                    if (i == 0)
                        return null;
                    bytes[i] = 0;
                }
                else
                {
                    ++bytes[i];
                    break;
                }
            }

            return new IPAddress(bytes);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

/*
 * Makes best-effort lookups of the local host name and IPv4 address; each lookup falls back to a
 * second source and then to a fixed default. Also provides a simple check of the dotted four-part
 * IPv4 form.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Dalledor;

namespace CarControl.Framework
{
  public static class NetworkUtility
  {
    /// <remarks>This method never throws exceptions.</remarks>
    public static string GetHostName()
    {
      // This value is kept only when DNS throws and Environment.MachineName is blank.
      string result = "localhost";
      try
      {
        result = Dns.GetHostName();
      }
      catch
      {
        string machineName = Environment.MachineName;
        if (!(string.IsNullOrWhiteSpace(machineName)))
          result = machineName;
      }
      return result;
    }

    public static IPAddress GetLocalIPAddress()
    {
      // Loopback remains only if both lookups throw. If the DNS lookup finds no IPv4 entry, it
      // returns null without throwing, and that null is what the caller gets.
      IPAddress result = IPAddress.Loopback;
      try
      {
        result = GetLocalIPAddressUsingDns();
      }
      catch
      {
        // Just ignore it.
        try
        {
          result = GetLocalIPAddressUsingNetworkInformation();
        }
        catch
        {
          // Just ignore it.
        }
      }
      return result;
    }

    public static bool ValidateIPv4(string ipString)
    {
      Verify.Argument.IsNeitherNullNorWhitespace(ipString, nameof(ipString));

      string[] splitValues = ipString.Split('.');
      if (splitValues.Length != 4)
        return false;

      byte tempForParsing;
      return splitValues.All(r => byte.TryParse(r, out tempForParsing));
    }

    private static IPAddress GetLocalIPAddressUsingDns()
    {
      return Dns
        .GetHostEntry(Dns.GetHostName())
        .AddressList
        .FirstOrDefault(x => x.AddressFamily == AddressFamily.InterNetwork);
    }

    private static IPAddress GetLocalIPAddressUsingNetworkInformation()
    {
      IPAddress result = null;
      // Loopback interfaces and interfaces that are not up are skipped. Each match overwrites
      // result, so the IPv4 address of the last qualifying interface wins, and null is returned
      // when no interface has one.
      foreach (var netInterface in NetworkInterface.GetAllNetworkInterfaces())
      {
        if (netInterface.NetworkInterfaceType == NetworkInterfaceType.Loopback ||
            netInterface.OperationalStatus != OperationalStatus.Up)
        {
          continue;
        }

        var address = netInterface
                        .GetIPProperties()
                        ?.UnicastAddresses
                        .Where(x => x.Address.AddressFamily == AddressFamily.InterNetwork)
                        .Select(x => x.Address)
                        .FirstOrDefault();
        if (address != null)
          result = address;
      }

      return result;
    }
  }
}

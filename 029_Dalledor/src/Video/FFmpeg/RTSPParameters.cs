/*
 * Holds the settings for connecting to an RTSP server, along with a serializer and an equality
 * comparer for them. The constructor rejects a UDP port range whose maximum is below its minimum,
 * so instances built by the loader are checked too. Loading falls back to the Defaults instance
 * for each missing parameter. Saving writes the user agent only when it is set, so a null user
 * agent loads back as the default.
 */
using Dalledor.AppServices;
using Dalledor.Storage;

namespace Dalledor.Video.FFmpeg;

/// <summary>
/// Describes parameters by which connection to an RTSP server can be made.
/// </summary>
public sealed record RTSPParameters
{
  public RTSPParameters(
      RTSPTransport transport,
      bool preferTCPProtocol,
      ushort minimumUDPPort,
      ushort maximumUDPPort,
      TimeSpan socketTimeout,
      string? userAgent)
  {
    // Equal bounds are allowed and give a single-port range. A minimum of 6000 with a maximum of
    // 5000 throws.
    Verify.Argument.IsInRange(maximumUDPPort >= minimumUDPPort,
        nameof(maximumUDPPort), "Maximum port must be >= minimum port.");

    Transport = transport;
    PreferTCPProtocol = preferTCPProtocol;
    MinimumUDPPort = minimumUDPPort;
    MaximumUDPPort = maximumUDPPort;
    SocketTimeout = socketTimeout;
    UserAgent = userAgent;
  }

  public RTSPTransport Transport { get; }

  public bool PreferTCPProtocol { get; }

  public ushort MinimumUDPPort { get; }

  public ushort MaximumUDPPort { get; }

  public TimeSpan SocketTimeout { get; }

  public string? UserAgent { get; }

  /// <summary>
  /// Supplies the fallback for any parameter that storage does not contain when loading.
  /// </summary>
  public static RTSPParameters Defaults { get; } = new(
      RTSPTransport.Any,
      true,
      5000,
      65000,
      TimeSpan.FromSeconds(10),
      null);

  public static IParametersSerializer<RTSPParameters> Serializer { get; } = new SerializerImpl();

  public static IEqualityComparer<RTSPParameters> EqualityComparer { get; } = new EqualityComparerImpl();

  private sealed class SerializerImpl : IParametersSerializer<RTSPParameters>
  {
    public RTSPParameters Load(IObjectStorageReader reader)
    {
      Verify.Argument.IsNotNull(reader);

      // Each value is read under its own name and replaced by the matching default when absent.
      // The user agent is read with an extra "Value" name under "UserAgent", mirroring how Save
      // writes it.
      return new RTSPParameters(
          reader.TryReadParameter("Transport", Defaults.Transport),
          reader.TryReadParameter("PreferTCPProtocol", Defaults.PreferTCPProtocol),
          reader.TryReadParameter("MinimumUDPPort", Defaults.MinimumUDPPort),
          reader.TryReadParameter("MaximumUDPPort", Defaults.MaximumUDPPort),
          reader.TryReadParameter("SocketTimeout", Defaults.SocketTimeout),
          reader.TryReadParameter("UserAgent", "Value", Defaults.UserAgent!));
    }

    public void Save(RTSPParameters parameters, IObjectStorageWriter writer)
    {
      Verify.Argument.IsNotNull(parameters);
      Verify.Argument.IsNotNull(writer);

      writer.WriteParameter("Transport", parameters.Transport);
      writer.WriteParameter("PreferTCPProtocol", parameters.PreferTCPProtocol);
      writer.WriteParameter("MinimumUDPPort", parameters.MinimumUDPPort);
      writer.WriteParameter("MaximumUDPPort", parameters.MaximumUDPPort);
      writer.WriteParameter("SocketTimeout", parameters.SocketTimeout);

      // A null user agent is not written, and Load then yields Defaults.UserAgent, which is null.
      if (parameters.UserAgent is not null)
        writer.WriteParameter("UserAgent", "Value", parameters.UserAgent);
    }
  }

  private sealed class EqualityComparerImpl : IEqualityComparer<RTSPParameters>
  {
    public bool Equals(RTSPParameters? x, RTSPParameters? y)
    {
      if (ReferenceEquals(x, y))
        return true;

      if (x is null || y is null)
        return false;

      if (x.Transport != y.Transport)
        return false;

      if (x.MinimumUDPPort != y.MinimumUDPPort)
        return false;

      if (x.MaximumUDPPort != y.MaximumUDPPort)
        return false;

      if (x.PreferTCPProtocol != y.PreferTCPProtocol)
        return false;

      // The string operator compares by value, ordinally and case-sensitively.
      if (x.UserAgent != y.UserAgent)
        return false;

      if (x.SocketTimeout != y.SocketTimeout)
        return false;

      return true;
    }

    public int GetHashCode(RTSPParameters? obj)
    {
      if (obj is null)
        return 0;

      // XORs a hash of every field Equals compares, so instances that compare equal get equal
      // hashes. The ushort ports widen to int and are used directly.
      return
          obj.MinimumUDPPort ^
          obj.MaximumUDPPort ^
          obj.PreferTCPProtocol.GetHashCode() ^
          obj.SocketTimeout.GetHashCode() ^
          (obj.UserAgent is not null ?
              obj.UserAgent.GetHashCode() : 0) ^
          obj.Transport.GetHashCode();
    }
  }
}

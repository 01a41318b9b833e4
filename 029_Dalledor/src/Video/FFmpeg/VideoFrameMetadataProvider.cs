/*
 * Fills each decoded video frame's metadata with timing values. The time offset comes from the
 * frame's best-effort timestamp. The source timestamp comes from producer reference time or is
 * derived from the stream's realtime start. The timestamp is either that stream time or the time
 * the packet was received. Received time comes from the packet only for realtime streams;
 * otherwise it is the current local time. After setting its own values, the provider passes the
 * same receiver to an external provider registered through the image source services, and Dispose
 * ends that registration.
 */
using Dalledor.AppServices;
using Dalledor.FFmpeg;
using Dalledor.Framework;
using Dalledor.Imaging.FFmpeg;

namespace Dalledor.Video.FFmpeg;

/// <summary>
/// Represents a class that fills frame metadata with values based on frame info and previously set metadata.
/// </summary>
public class VideoFrameMetadataProvider : IVideoFrameMetadataProvider, IServiceObserver<IVideoFrameMetadataProvider>, IDisposable
{
  #region Init

  static readonly DateTimeOffset UnixEraStart = new DateTimeOffset(1970, 1, 1, 0, 0, 0, TimeSpan.Zero);

  /// <summary>
  /// Initializes a new instance of the <see cref="VideoFrameMetadataProvider"/> class.
  /// </summary>
  /// <param name="parametersProvider">A <see cref="IParametersProvider{T}"/>.</param>
  /// <param name="services">A <see cref="IImageSourceServices"/>.</param>
  public VideoFrameMetadataProvider(
      IParametersProvider<FFmpegImageSourceParameters>? parametersProvider = null,
      IImageSourceServices? services = null)
  {
    ParametersProvider = parametersProvider;

    _subscription = services?.Subscribe<IVideoFrameMetadataProvider>(this);
  }

  #endregion

  #region Properties

  private IParametersProvider<FFmpegImageSourceParameters>? ParametersProvider { get; }

  #endregion

  #region IServiceObserver<IVideoFrameMetadataProvider> Members

  /// <summary>
  /// Keeps the latest provider reported by the services; FillMetadata calls it last.
  /// </summary>
  void IServiceObserver<IVideoFrameMetadataProvider>.Observe(IVideoFrameMetadataProvider service)
  {
    _external = service;
  }

  #endregion

  #region Methods

  static bool TryGetReceivedTimestamp(IPacketInfo packetInfo, out DateTimeOffset receivedTimestamp)
  {
    // For a non-realtime stream, or a packet with no stream, no received time is reported, so
    // FillMetadata falls back to the current time.
    if (packetInfo.Stream is { IsRealtime: true })
    {
      return packetInfo.TryGetValue(PacketInfoKeys.ReceivedTimestamp, out receivedTimestamp);
    }
    else
    {
      receivedTimestamp = default;
      return false;
    }
  }

  static bool TryGetTimeOffset(IPacketInfo packetInfo, VideoFrame videoFrame,
      out TimeSpan timeOffset)
  {
    // long.MinValue marks a missing timestamp. With a time base of 1/90000 and a timestamp of
    // 180000, the offset is 2 seconds.
    if (videoFrame.BestEffortTimestamp != long.MinValue)
    {
      timeOffset = TimeSpan.FromSeconds(
          videoFrame.BestEffortTimestamp * (double)videoFrame.TimeBase);
      return true;
    }
    else
    {
      timeOffset = default;
      return false;
    }
  }

  static bool TryGetStreamTimestamp(IPacketInfo packetInfo, VideoFrame videoFrame, out DateTimeOffset timestamp)
  {
    // Use producer reference time over stream start.
    if (packetInfo.TryGetValue(PacketInfoKeys.ProducerReferenceTime,
        out DateTimeOffset producerReferenceTime))
    {
      timestamp = producerReferenceTime;
      return true;
    }

    if (packetInfo.Stream is InputMediaStream stream)
    {
      // The division by 1000 to get milliseconds treats this value as microseconds since the Unix
      // epoch. For 1,700,000,000,000,000 and a frame at 3 s of stream time, the UTC result is the
      // epoch plus 1,700,000,003 s.
      long startTimeRealtime = stream.InputContext.StartTimeRealtime;
      if (startTimeRealtime != long.MinValue && videoFrame.BestEffortTimestamp != long.MinValue)
      {
        var startOffset =
            TimeSpan.FromMilliseconds(startTimeRealtime / 1000.0) +
            TimeSpan.FromSeconds(videoFrame.BestEffortTimestamp * (double)stream.TimeBase);

        var timestampUTC = UnixEraStart + startOffset;
        // Converted to local time to match DateTimeOffset.Now, which is used for received
        // timestamps.
        timestamp = timestampUTC.ToLocalTime();
        return true;
      }
    }

    timestamp = default;
    return false;
  }

  /// <summary>
  /// Fills frame metadata with values based on frame info and previously set metadata.
  /// </summary>
  /// <param name="metadataReceiver">A <see cref="IMetadataReceiver"/>.</param>
  /// <param name="packetInfo">A <see cref="IPacketInfo"/>.</param>
  /// <param name="videoFrame">A <see cref="VideoFrame"/>.</param>
  public virtual void FillMetadata(
      IMetadataReceiver metadataReceiver, IPacketInfo packetInfo, VideoFrame videoFrame)
  {
    Verify.Argument.IsNotNull(metadataReceiver);
    Verify.Argument.IsNotNull(packetInfo);
    Verify.Argument.IsNotNull(videoFrame);

    if (!TryGetReceivedTimestamp(packetInfo, out var receivedTimestamp))
      receivedTimestamp = DateTimeOffset.Now;

    if (TryGetTimeOffset(packetInfo, videoFrame, out var timeOffset))
    {
      metadataReceiver.SetValue(FrameMetadataKey.TimeOffset, timeOffset);
    }

    if (TryGetStreamTimestamp(packetInfo, videoFrame, out var streamTimestamp))
    {
      metadataReceiver.SetValue(FrameMetadataKey.SourceTimestamp, streamTimestamp);
      // The stream time is used only when parameters exist and PreferStreamTimestamps is true;
      // otherwise the received time is used.
      metadataReceiver.SetValue(
          FrameMetadataKey.Timestamp,
          ParametersProvider?.Parameters?.PreferStreamTimestamps == true ?
              streamTimestamp : receivedTimestamp);
    }
    else
    {
      metadataReceiver.SetValue(FrameMetadataKey.Timestamp, receivedTimestamp);
    }

    // Runs after all of this provider's own values are set on the receiver.
    _external?.FillMetadata(metadataReceiver, packetInfo, videoFrame);
  }

  #endregion

  #region Data

  IVideoFrameMetadataProvider? _external;
  IDisposable? _subscription;

  #endregion

  #region IDisposable Members

  /// <summary>
  /// Releases all resources used by the current instance.
  /// </summary>
  public void Dispose()
  {
    if (_subscription != null)
    {
      _subscription.Dispose();
      _subscription = null;
    }
  }

  #endregion
}

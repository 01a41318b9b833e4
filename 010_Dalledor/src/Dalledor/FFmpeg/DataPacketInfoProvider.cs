/*
 * Adds a presentation timestamp to the packet info container, converted from the packet's own time
 * base to a TimeSpan. It also records the producer reference time from the base provider.
 * ExtractInfo validates its arguments, then runs the timestamp step followed by the inherited
 * producer-time step. A packet with neither pts nor dts set gets no timestamp entry, but it can
 * still get a producer time.
 */
using System;
using FFmpeg;


namespace Dalledor.FFmpeg
{
    public class DataPacketInfoProvider : PacketInfoProvider
    {
        protected static unsafe void ExtractPresentationTimestamp(Packet packet, PacketInfoContainer packetInfoContainer)
        {
            AVPacket* avpacket = packet.RequiredPointer();
            long timestampUnits = avpacket->pts;

            // When pts is unset, dts is used instead. If both are unset, the method returns and
            // writes nothing to the container.
            if (timestampUnits == ffmpeg.AV_NOPTS_VALUE)
            {
                timestampUnits = avpacket->dts;
                if (timestampUnits == ffmpeg.AV_NOPTS_VALUE)
                {
                    return;
                }
            }

            // For example, pts 180000 in a 1/90000 time base is scaled by num * TicksPerSecond /
            // den to 20,000,000 ticks, which is 2 seconds.
            AVRational timeBase = avpacket->time_base;

            // * 10000000 for ticks [ffmpeg -> .NET]
            long ticks = Mathematics.Rescale(timestampUnits, timeBase.num * TimeSpan.TicksPerSecond, timeBase.den);
            packetInfoContainer.SetValue(PacketInfoKeys.PresentationTimestamp, new TimeSpan(ticks));
        }


        /// <summary>
        /// 'new' hides PacketInfoProvider.Default, so DataPacketInfoProvider.Default returns an
        /// instance of this subclass, which also extracts timestamps.
        /// </summary>
        public static new IPacketInfoProvider Default { get; } = new DataPacketInfoProvider();


        public override void ExtractInfo(Packet packet, PacketInfoContainer packetInfoContainer)
        {
            Verify.Argument.IsNotNull(packet, nameof(packet));
            Verify.Argument.IsFalse(packet.IsDisposed, nameof(packet), "Specified packet is disposed.");
            Verify.Argument.IsNotNull(packetInfoContainer, nameof(packetInfoContainer));

            ExtractPresentationTimestamp(packet, packetInfoContainer);
            ExtractProducerReferenceTime(packet, packetInfoContainer);
        }
    }
}

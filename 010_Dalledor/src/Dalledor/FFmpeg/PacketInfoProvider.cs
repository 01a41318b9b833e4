/*
 * Base packet info provider. ExtractInfo validates the packet and container, then records the
 * producer reference time from the packet's side data when it is present, and writes nothing
 * otherwise. Subclasses override ExtractInfo and call the protected static helper. Default is one
 * shared instance.
 */
using System;
using FFmpeg;


namespace Dalledor.FFmpeg
{
    public class PacketInfoProvider : IPacketInfoProvider
    {
        protected static void ExtractProducerReferenceTime(Packet packet, PacketInfoContainer packetInfoContainer)
        {
            bool hasValue = packet.SideData.TryGetProducerReferenceTime(out ProducerReferenceTime value);

            if (!hasValue)
            {
                return;
            }

            // The side-data time is turned into a DateTimeOffset and shifted to the machine's
            // local offset before it is stored.
            DateTimeOffset producerTimestamp = value.AsDateTimeOffset().ToLocalTime();  // UTC -> Local
            packetInfoContainer.SetValue(PacketInfoKeys.ProducerReferenceTime, producerTimestamp);
        }


        public static IPacketInfoProvider Default { get; } = new PacketInfoProvider();


        public virtual void ExtractInfo(Packet packet, PacketInfoContainer packetInfoContainer)
        {
            Verify.Argument.IsNotNull(packet, nameof(packet));
            Verify.Argument.IsFalse(packet.IsDisposed, nameof(packet), "Specified packet is disposed.");
            Verify.Argument.IsNotNull(packetInfoContainer, nameof(packetInfoContainer));

            ExtractProducerReferenceTime(packet, packetInfoContainer);
        }
    }
}

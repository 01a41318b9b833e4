/*
 * Predefined typed keys for packet info values; each has a distinct negative id, so their values
 * occupy separate slots.
 */
using System.Diagnostics.CodeAnalysis;
using System;

namespace Dalledor.FFmpeg
{
    public static class PacketInfoKeys
    {
        public static PacketInfoKey<DateTimeOffset> ReceivedTimestamp { get; } = new PacketInfoKey<DateTimeOffset>(-1);

        public static PacketInfoKey<DateTimeOffset> ProducerReferenceTime { get; } = new PacketInfoKey<DateTimeOffset>(-2);

        [SuppressMessage("Design", "CA1720:Идентификаторы не должны содержать типы", Justification = "Library is not CLS-compliant.")]
        public static PacketInfoKey<TimeSpan> PresentationTimestamp { get; } = new PacketInfoKey<TimeSpan>(-3);
    }
}

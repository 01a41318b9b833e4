using System;
using System.Threading;

namespace Dalledor.FFmpeg
{
    // The counterpart of DetachPacketReceiver.
    public sealed unsafe partial class InputMediaStream
    {
        /// <summary>
        /// Lock-free addition: retries the compare-exchange until no other thread changed the array
        /// in between. The first receiver makes the demuxer stop discarding the stream's packets; a
        /// stream that carries an attached picture hands that packet to the new receiver at once.
        /// </summary>
        public void AttachPacketReceiver(IPacketReceiver packetReceiver)
        {
            Verify.Argument.IsNotNull(packetReceiver, nameof(packetReceiver));

            IPacketReceiver[] oldValue, newValue;
            do
            {
                oldValue = _packetReceivers;
                newValue = ImmutableArray.Add(oldValue, packetReceiver);
            }
            while (Interlocked.CompareExchange(ref _packetReceivers, newValue, oldValue) != oldValue);

            if (oldValue == null || oldValue.Length == 0)
                UpdateDiscardFlags(newValue);

            if (HasDisposition(Disposition.AttachedPicture) && Pointer->attached_pic.size > 0)
            {
                using var attachedPicture = new Packet(&Pointer->attached_pic, false);
                packetReceiver.TryEnqueuePacket(this, attachedPicture, DateTimeOffset.Now);
            }
        }
    }
}

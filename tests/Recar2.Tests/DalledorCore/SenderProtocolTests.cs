/*
 * Checks that a length-prefixed string sender can be drained through a small buffer over several
 * calls, and that the receiver rebuilds the same string from the joined bytes in one call.
 */
using System;
using System.Collections.Generic;
using Dalledor.Protocols;
using Dalledor.Protocols.Receiver;
using Dalledor.Protocols.Sender;
using Xunit;

namespace Recar2.Tests.DalledorCore
{
    // Job: sending data out through the sender protocols, read back by the receiver side.
    public class SenderProtocolTests
    {
        [Fact]
        public void ALengthPrefixedStringSentInSmallPiecesIsReceivedWhole()
        {
            var sender = DataSender.CreateDefaultLengthPrefixed<string>(new SharedBufferProvider());
            sender.SetData("plate A123BC");

            // The socket takes 5 bytes at a time.
            var wire = new List<byte>();
            FillBufferResult result;
            do
            {
                var chunk = new byte[5];
                var segment = new ArraySegment<byte>(chunk);
                result = sender.FillBuffer(ref segment);
                // FillBuffer leaves the segment covering only the unused space, so chunk.Length -
                // segment.Count is the number of bytes written this round.
                for (var i = 0; i < chunk.Length - segment.Count; i++)
                    wire.Add(chunk[i]);
            }
            while (result == FillBufferResult.MoreSpaceRequired);

            // A 4-byte prefix plus two bytes per char: 4 + 12·2 = 28 bytes, which needs at least
            // six 5-byte calls.
            Assert.Equal(4 + "plate A123BC".Length * 2, wire.Count);

            var receiver = DataReceiver.CreateDefaultLengthPrefixed<string>(new SharedBufferProvider());
            var data = new ArraySegment<byte>(wire.ToArray());
            Assert.Equal(AddDataResult.Completed, receiver.AddDataSegment(ref data));
            Assert.Equal("plate A123BC", receiver.GetData());
        }
    }
}

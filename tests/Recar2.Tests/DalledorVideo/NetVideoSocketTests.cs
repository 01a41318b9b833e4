using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Dalledor.Network.AsyncSocket;
using Xunit;

namespace Recar2.Tests.DalledorVideo
{
	// The framed socket layer under the network video server and client (part 009): each message
	// goes as its 4-byte length and its bytes, and TCP may cut the stream anywhere, here on
	// loopback.
	public class NetVideoSocketTests
	{
		private static byte[] Frame(int length, byte fill) => BitConverter.GetBytes(length).Concat(Enumerable.Repeat(fill, length)).ToArray();

		[Fact]
		public void AMessageWhoseLengthArrivesInTwoPiecesIsReceivedWhole()
		{
			var received = new BlockingCollection<byte[]>();
			using (var server = new SocketServer(1024))
			{
				var listener = server.AddListener("test", new IPEndPoint(IPAddress.Loopback, 0));
				server.Connected += (s, e) => e.Connection.BeginReceive();
				server.Received += (s, e) => received.Add(e.Buffer);
				server.Start();
				using (var client = new TcpClient { NoDelay = true })
				{
					client.Connect((IPEndPoint)listener.Socket.LocalEndPoint);
					var stream = client.GetStream();

					// The first message leaves its bytes in the server's buffer behind the next ones.
					var first = Frame(40, 0x7F);
					stream.Write(first, 0, first.Length);
					Assert.True(received.TryTake(out var message, 5000));
					Assert.Equal(40, message.Length);

					// The second message comes with the first 2 bytes of the third's length, the rest later.
					var second = Frame(5, 1);
					var third = Frame(6, 2);
					var piece = second.Concat(third.Take(2)).ToArray();
					stream.Write(piece, 0, piece.Length);
					Thread.Sleep(200);
					stream.Write(third, 2, third.Length - 2);

					Assert.True(received.TryTake(out message, 5000));
					Assert.Equal(Enumerable.Repeat((byte)1, 5), message);
					Assert.True(received.TryTake(out message, 5000));
					Assert.Equal(Enumerable.Repeat((byte)2, 6), message);
				}
				server.Stop();
			}
		}
	}
}

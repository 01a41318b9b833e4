/*
 * Splits a TCP byte stream into packets made of a 4-byte Int32 length followed by that many
 * payload bytes, assembled inside one receive buffer. ReadPacket takes the byte count of each
 * receive, ReadGGG checks whether the packet is complete and moves the receive window with
 * SetBuffer, and the connection's PacketSize (0 means no open packet) and PacketOffset carry that
 * state between calls. Each complete payload is copied out and raised through Received.
 */
using System;
using System.Reflection;
using System.Net.Sockets;
using Dalledor.Diagnostics.Logs;

namespace Dalledor.Network.AsyncSocket
{
    internal sealed class ReadFromConnectHelper
    {
        private static readonly ILog Log = LogManager.GetLog(MethodInfo.GetCurrentMethod().DeclaringType);

        public event EventHandler<MessageEventArgs> Received;

        public void ReadPacket(BaseSocketConnection connection, SocketAsyncEventArgs args, Int32 readBytes)
        {
            // Zero means a new packet starts at args.Offset, so its first four bytes are the
            // length header, read by BitConverter in the machine's byte order.
            if (connection.PacketSize == 0)
            {
                connection.PacketSize = BitConverter.ToInt32(args.Buffer, args.Offset);
                if (connection.PacketSize == 0)
                    throw new InvalidOperationException("Размер пакета == 0");

                connection.PacketOffset = args.Offset;

                Int32 bufferSize = args.Buffer.Length;
                if (4 + connection.PacketSize > bufferSize)
                {
                    Log.ErrorFormat("Размер пакета [{0}] превышает размер буфера [{1}]",
                        4 + connection.PacketSize, bufferSize);
                    throw new InvalidOperationException(
                        String.Format("Размер пакета [{0}] превышает размер буфера [{1}]", 4 + connection.PacketSize, bufferSize));
                }

                ReadGGG(connection, args, readBytes);
            }
            else
            {
                // Counts the bytes of the open packet from its start: with PacketOffset 0, a
                // window already at offset 100 and 50 new bytes, 100 - 0 + 50 gives 150.
                ReadGGG(connection, args, args.Offset - connection.PacketOffset + readBytes);
            }
        }

        private void ReadGGG(BaseSocketConnection connection, SocketAsyncEventArgs args, Int32 packetReadBytes)
        {
            Int32 bufferSize = args.Buffer.Length;

            if (packetReadBytes >= 4 + connection.PacketSize)
            {
                // Bytes past the packet belong to the next one. For example, PacketSize 10 and 20
                // bytes read leave 20 - 14 = 6, which are parsed by recursing into ReadPacket from
                // the new PacketOffset 14.
                Int32 tail = packetReadBytes - (4 + connection.PacketSize);
                Int32 packetSize = connection.PacketSize;
                ProcessPacket(connection, args.Buffer);

                if (tail == 0)
                {
                    connection.PacketOffset = 0;
                    args.SetBuffer(0, bufferSize);
                }
                else
                {
                    connection.PacketOffset = connection.PacketOffset + 4 + packetSize;
                    args.SetBuffer(connection.PacketOffset, bufferSize - connection.PacketOffset);
                    ReadPacket(connection, args, tail);
                }
            }
            else
            {
                Int32 needBytes = 4 + connection.PacketSize - packetReadBytes;
                // When the packet would run past the buffer end, the part already received is
                // moved to offset 0 and the window reopened after it. Otherwise the next receive
                // asks for exactly the missing needBytes.
                if (args.Offset + 4 + connection.PacketSize > bufferSize)
                {
                    //нужно место!!
                    Buffer.BlockCopy(args.Buffer, connection.PacketOffset, args.Buffer, 0, packetReadBytes);
                    connection.PacketOffset = 0;
                    args.SetBuffer(packetReadBytes, bufferSize - packetReadBytes);
                }
                else
                {
                    args.SetBuffer(connection.PacketOffset + packetReadBytes, needBytes);
                }
            }
        }

        private void ProcessPacket(BaseSocketConnection connection, Byte[] buffer)
        {
            Byte[] packet = new Byte[connection.PacketSize];
            Buffer.BlockCopy(buffer, connection.PacketOffset + 4, packet, 0, packet.Length);
            FireOnReceived(connection, packet);
            // PacketSize is cleared only after the handlers ran, which makes the next ReadPacket
            // call read a fresh header.
            connection.PacketSize = 0;
        }

        private void FireOnReceived(BaseSocketConnection connection, Byte[] buffer)
        {
            Verify.Argument.IsNotNull(connection, "connection");

            if (!connection.Connected)
                return;

            var handler = Received;
            if (handler != null)
                handler(this, new MessageEventArgs(connection, buffer, false));
        }
    }
}

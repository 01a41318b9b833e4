/*
 * Pairs a framed send buffer with its byte count. The host queues it while a send is outstanding
 * and later uses it for the next SendAsync.
 */
using System;

namespace Dalledor.Network.AsyncSocket
{
  internal sealed class MessageBuffer
  {
    public MessageBuffer( byte[] buffer, int bufferSize )
    {
      _buffer = buffer;
      _count  = bufferSize;
    }


    public byte[] Buffer { get { return _buffer; } }

    public int Count { get { return _count; } }


    readonly byte[] _buffer;
    readonly int _count;
  }
}

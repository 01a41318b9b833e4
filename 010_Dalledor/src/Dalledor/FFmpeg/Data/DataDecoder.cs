/*
 * Pulls packets from a packet queue, turns each one into a value of type T with a parser made for
 * its stream, and pushes that value with its timestamp onto a data queue. Each DecodeNext call
 * skips flush markers and then handles at most one packet, or forwards end of stream. A packet
 * comes back as Discarded when it has no stream, falls outside PresentationRange, has no parser or
 * fails to parse. The parser is rebuilt whenever the packet's stream or serial changes, so parser
 * state never carries across a seek or a stream switch.
 */
using System;
using Dalledor.FFmpeg.Common;

namespace Dalledor.FFmpeg.Data
{
	public sealed class DataDecoder<T> : DisposableBase, IDecoder
	{
		private readonly IDataParserFactory<T> _parserFactory;
		private readonly IPacketInfoProvider _packetInfoProvider;
		private readonly PacketQueue _packetQueue;
		private readonly DataQueue<T> _dataQueue;
		private readonly PacketInfoContainer _packetInfo;
		private Packet _packet;
		private IDataParser<T> _parser;
		private IInputMediaStream _stream;
		private int _serial;

		public TimeRange PresentationRange { get; set; } = TimeRange.Everything;

		public DataDecoder(IDataParserFactory<T> parserFactory, IPacketInfoProvider packetInfoProvider, PacketQueue packetQueue, DataQueue<T> dataQueue)
		{
			Verify.Argument.IsNotNull(parserFactory, nameof(parserFactory));
			Verify.Argument.IsNotNull(packetInfoProvider, nameof(packetInfoProvider));
			Verify.Argument.IsNotNull(packetQueue, nameof(packetQueue));
			Verify.Argument.IsNotNull(dataQueue, nameof(dataQueue));

			_parserFactory = parserFactory;
			_packetInfoProvider = packetInfoProvider;
			_packetQueue = packetQueue;
			_dataQueue = dataQueue;

			_packetInfo = new PacketInfoContainer();
		}

		/// <summary>
		/// Falls back to the decompression timestamp when the presentation timestamp is
		/// long.MinValue, which marks a missing value: a PTS of MinValue with a DTS of 900 yields
		/// 900.
		/// </summary>
		private static long GetTimestamp(Packet packet)
		{
			var timestamp = packet.PresentationTimestamp;

			if (timestamp == long.MinValue)
				timestamp = packet.DecompressionTimestamp;

			return timestamp;
		}

		/// <summary>
		/// Everything skips the Contains test. After a seek the range runs from the seek target up
		/// to long.MaxValue, so packets before the target are discarded.
		/// </summary>
		private bool FilterPacket(long timestamp)
		{
			if (PresentationRange == TimeRange.Everything)
				return true;

			return PresentationRange.Contains(timestamp);
		}

		public DecodeResult DecodeNext()
		{
			Verify.State.IsNotDisposed(this, IsDisposed);

			// One Packet is allocated lazily and reused for every call.
			if (_packet == null)
				_packet = new Packet();

			DequeueStatus dequeueStatus;
			// Flush results are consumed here, so only Success, Aborted or ReachedEOF reach the
			// switch.
			do
			{
				dequeueStatus = _packetQueue.Dequeue(_packet, _packetInfo);
			}
			while (dequeueStatus == DequeueStatus.Flush);

			switch (dequeueStatus)
			{
				case DequeueStatus.Success:
					break;

				case DequeueStatus.Aborted:
					return DecodeResult.Aborted;

				case DequeueStatus.ReachedEOF:
					// The end-of-stream marker goes through the data queue, so its consumer sees
					// where the stream ends.
					switch (_dataQueue.EnqueueEndOfStream(_packetInfo, FrameEnqueueFlags.None))
					{
						case FrameEnqueueResult.Success:
							return DecodeResult.ReachedEOF;

						case FrameEnqueueResult.Aborted:
							return DecodeResult.Aborted;

						default:
							throw new InvalidOperationException();
					}

				default:
					throw new InvalidOperationException();
			}

			long timestamp;
			T data;
			// The finally releases the packet's data on every exit, including the early Discarded
			// returns and exceptions, so the reused Packet is empty for the next Dequeue.
			try
			{
				timestamp = GetTimestamp(_packet);

				if (_packetInfo.Stream == null)
					return DecodeResult.Discarded;

				if (!FilterPacket(timestamp))
					return DecodeResult.Discarded;

				if (!ReferenceEquals(_stream, _packetInfo.Stream) || _serial != _packetInfo.Serial)
				{
					FreeParser();
					_stream = _packetInfo.Stream;
					_serial = _packetInfo.Serial;
				}

				if (_parser == null)
				{
					// A null result discards the packet, and _parser stays null, so Create is
					// tried again on the next packet.
					_parser = _parserFactory.Create(_packetInfo.Stream);
					if (_parser == null)
						return DecodeResult.Discarded;
				}

				_packetInfoProvider.ExtractInfo(_packet, _packetInfo);

				if (!_parser.TryParse(_packetInfo, _packet, out data))
					return DecodeResult.Discarded;
			}
			finally
			{
				_packet.Unreference();
			}

			// The packet is already unreferenced here; only the parsed data and the timestamp are
			// passed on.
			switch (_dataQueue.Enqueue(_packetInfo, timestamp, data))
			{
				case FrameEnqueueResult.Success:
					return DecodeResult.Success;

				case FrameEnqueueResult.Aborted:
					return DecodeResult.Aborted;

				default:
					throw new InvalidOperationException();
			}
		}

		private void FreeParser()
		{
			if (_parser == null)
				return;

			(_parser as IDisposable)?.Dispose();
			_parser = null;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				FreeParser();

				if (_packet != null)
				{
					_packet.Dispose();
					_packet = null;
				}
			}
		}
	}
}

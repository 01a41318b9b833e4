using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Dalledor.Imaging;
using Dalledor.Imaging.Compressors;
using Dalledor.Video;
using Xunit;

namespace Recar2.Tests.DalledorVideo
{
	/// <summary>
	/// The request the network video client sends (part 009): the info of the compressor it wants,
	/// read by the server before it answers with a frame. The WPF compressors are missing on mono,
	/// so a plain compressor of the test stands in their place.
	/// </summary>
	public class MatrixSerializerRequestTests
	{
		[Serializable]
		private sealed class PlainInfo : CompressorInfo
		{
			public PlainInfo(Guid guid) : base(guid, "Plain") { }
		}

		/// <summary>
		/// Writes one marker byte in place of the frame.
		/// </summary>
		private sealed class PlainCompressor : MatrixCompressor
		{
			public PlainCompressor() : base(new PlainInfo(Guid.NewGuid())) { }

			public override void Compress(Stream stream, ImageData data) => throw new NotSupportedException();

			public override void Compress(Stream stream, IImageMatrix matrix) => stream.WriteByte(7);

			public override void Decompress(Stream stream, IImageMatrix matrix) => throw new NotSupportedException();

			public override ImageData Decompress(Stream stream) => throw new NotSupportedException();
		}

		private static byte[] Serialized(object value)
		{
			using (var stream = new MemoryStream())
			{
				new BinaryFormatter().Serialize(stream, value);
				return stream.ToArray();
			}
		}

		[Fact]
		public void BinaryMultiSerializerReadsTheClientsRequestAndRefusesOtherTypes()
		{
			var serializer = new BinaryMultiCompressMatrixSerializer(new MultiCompressor(new PlainCompressor()));
			var pack = new MatrixPack(new Matrix(), DateTime.Now);

			Assert.Equal(7, serializer.CreateAnswer(serializer.CreateRequest(), pack).Last());
			Assert.Throws<SerializationException>(() => serializer.CreateAnswer(Serialized(new List<string> { "a" }), pack));
		}

		[Fact]
		public void MultiStreamSerializerReadsTheClientsRequestAndRefusesOtherTypes()
		{
			var serializer = new MultiStreamMatrixSerializer(new MultiCompressor(new PlainCompressor()));
			var pack = new MultiStreamMatrixPack(1, new Matrix(), DateTime.Now);

			Assert.Equal(7, serializer.CreateAnswer(serializer.CreateRequest(), pack).Last());
			Assert.Throws<SerializationException>(() => serializer.CreateAnswer(Serialized(new List<string> { "a" }), pack));
		}
	}
}

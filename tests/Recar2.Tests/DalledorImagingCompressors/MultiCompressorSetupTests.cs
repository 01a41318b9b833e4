using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Dalledor.Imaging;
using Dalledor.Imaging.Compressors;
using Dalledor.Setup.Settings;
using Xunit;

namespace Recar2.Tests.DalledorImagingCompressors
{
	/// <summary>
	/// Choosing the compressor in MultiCompressor's setup control, then storing a frame through it.
	/// The JPEG/PNG/BMP compressors rest on WPF's codecs, which mono lacks, so two plain compressors
	/// of the test stand in their place.
	/// </summary>
	public class MultiCompressorSetupTests
	{
		private sealed class PlainInfo : CompressorInfo
		{
			public PlainInfo(Guid guid, string name) : base(guid, name) { }

			public override IEnumerable<ISetting> Settings => Enumerable.Empty<ISetting>();
		}

		/// <summary>
		/// Writes one marker byte, so the test sees which compressor stored the frame.
		/// </summary>
		private sealed class PlainCompressor : MatrixCompressor
		{
			private readonly byte _marker;

			public PlainCompressor(Guid guid, string name, byte marker) : base(new PlainInfo(guid, name)) { _marker = marker; }

			public override void Compress(Stream stream, ImageData data) => stream.WriteByte(_marker);

			public override void Decompress(Stream stream, IImageMatrix matrix) => throw new NotSupportedException();

			public override ImageData Decompress(Stream stream) =>
				ImageData.FromArray(new byte[32], 1, 1, ImageDataFormat.Y8);
		}

		[Fact]
		public void CompressorChosenInTheSetupControlStoresTheNextFrames()
		{
			var first = new PlainCompressor(Guid.NewGuid(), "First", 1);
			var second = new PlainCompressor(Guid.NewGuid(), "Second", 2);
			var multi = new MultiCompressor(first, second);
			var frame = ImageData.FromArray(new byte[32], 1, 1, ImageDataFormat.Y8);

			using (var control = (Control)multi.CreateSetup())
			{
				var combo = control.Controls.OfType<Control>().SelectMany(c => new[] { c }.Concat(c.Controls.OfType<Control>())).OfType<ComboBox>().Single();
				Assert.Same(first, combo.SelectedItem);

				combo.SelectedItem = second;
				Assert.True(((Dalledor.Setup.ISetupControl)control).Apply());
			}

			Assert.Same(second, multi.DefaultCompressor);

			var stream = new MemoryStream();
			multi.Compress(stream, frame);
			var stored = stream.ToArray();

			// The chosen compressor's Guid heads its data, and reading picks it back by that Guid.
			Assert.Equal(((IMatrixCompressor)second).Info.Guid.ToByteArray().Concat(new byte[] { 2 }), stored);
			stream.Position = 0;
			Assert.NotNull(multi.Decompress(stream));
		}
	}
}

using System.IO;
using System.Linq;
using Dalledor.AppServices;
using Dalledor.Imaging;
using Recar2.Imaging;
using Xunit;

namespace Recar2.Tests.Recar2ImageCore
{
	// 004's image saving: the frame is written in the format the caller names or, without one, in
	// the format of the compressor's settings.
	public class ImageSaveTests
	{
		[Fact]
		public void SavingWithoutAFormatUsesTheConfiguredFormat()
		{
			var compressor = new DalledorImageDataCompressor(ParametersSource.Create(new ImageCompressorParameters(ImageFormats.PNG.Name, 70, 7)));
			var service = new ImageDataSaveService(compressor);

			using (var frame = new Matrix(8, 8, new byte[64]).LockData())
			using (var stream = new MemoryStream())
			{
				service.Save(frame, null, stream);

				Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, stream.ToArray().Take(4));
			}
		}
	}
}

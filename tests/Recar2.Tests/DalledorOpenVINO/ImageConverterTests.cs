using Dalledor.Imaging;
using Dalledor.Imaging.OpenVINO;
using Dalledor.OpenVINO;
using Dalledor.OpenVINO.Native;
using Dalledor.Primitives;
using Xunit;

namespace Recar2.Tests.DalledorOpenVINO
{
	public class ImageConverterTests
	{
		[Fact]
		public unsafe void RegionOfA422PlanarImageReadsTheLumaUnderIt()
		{
			// Luma value 10 * x + y in an 8x2 image.
			var image = ImageData.FromArray(new byte[4096], 8, 2, ImageDataFormat.YUV422P);
			for (int y = 0; y < 2; y++)
				for (int x = 0; x < 8; x++)
					((byte*)image.Slice0.Pointer)[y * image.Slice0.Stride + x] = (byte)(10 * x + y);

			// A one-channel 2x2 FP32 network input, as the plate readers have.
			var desc = new tensor_desc { layout = layout_e.NCHW, precision = precision_e.FP32, dims = Dimensions.Define(1, 1, 2, 2).ToNative() };
			ie_blob* native;
			Assert.Equal(IEStatusCode.OK, inference_engine_c_api.ie_blob_make_memory(&desc, &native));
			using (var blob = new Blob(native, true))
			{
				var roi = new Rectangle(2, 0, 2, 2);
				ImageConverter.Convert(image, ref roi, blob);

				float* output = (float*)blob.GetBuffer();
				Assert.Equal(new[] { 20f, 30f, 21f, 31f }, new[] { output[0], output[1], output[2], output[3] });
			}
			image.Dispose();
		}
	}
}

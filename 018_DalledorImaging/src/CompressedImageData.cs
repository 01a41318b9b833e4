/*
 * Array-backed image data whose Stride holds the total byte length of the data rather than a row
 * length. It is zero when no array is given.
 */
namespace Dalledor.Imaging {

	using System.Drawing;

	public class CompressedImageData : ArrayImageData {
		public CompressedImageData(int width, int height, ImageDataFormat format)
			: base(null, width, height, 0, format) { }

		public CompressedImageData(byte[] data, int width, int height, ImageDataFormat format)
			: base(data, width, height, (data != null) ? data.Length : 0, format) { }

		public CompressedImageData(byte[] data, Size size, ImageDataFormat format)
			: base(data, size, (data != null) ? data.Length : 0, format) { }

		/// <summary>
		/// Marked obsolete as an error, so any call fails to compile. Its body matches Allocate.
		/// </summary>
		[System.Obsolete("See ISupportAllocate.Allocate(int size)", true)]
		public void Alloc(int size) {
			Verify.Argument.IsNotNegative(size, "size");
			if (Data == null || Data.Length != size) {
				UpdateArrayRef(new byte[size], 0);
			}
			Stride = size;
		}
	}

}

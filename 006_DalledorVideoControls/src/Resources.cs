/*
 * Loads embedded PNG images into static bitmaps, once per process.
 */
using System;
using System.Drawing;

namespace Dalledor.Video.Controls
{
	static class Resources
	{
		/// <summary>
		/// The stream is wrapped in a temporary bitmap and then copied. The copy no longer depends
		/// on the stream, which is disposed when the method returns. A missing resource throws,
		/// which surfaces on first use of this class as a type initialization failure.
		/// </summary>
		private static Bitmap LoadBitmap(string name) {
			var fileName = "Dalledor.Video.Controls.Resources." + name + ".png";
			using(var stream = typeof(Resources).Assembly.GetManifestResourceStream(fileName) ?? throw new Exception("Resource '" + fileName + "' not found."))
			using(var source = new Bitmap(stream)) {
				return new Bitmap(source);
			}
		}

		public static Bitmap Play { get; } = LoadBitmap("ImgPlay32");
		public static Bitmap StartRecord { get; } = LoadBitmap("ImgStartRecord32");
		public static Bitmap Stop { get; } = LoadBitmap("ImgStop32");
		public static Bitmap StopRecord { get; } = LoadBitmap("ImgStopRecord32");
	}
}

/*
 * Base class for readers that fill an image matrix from a GDI+ bitmap or from an image file. Every
 * public Load overload checks its arguments, works out the source rectangle and hands off to the
 * subclass's LoadCore. The overloads that take a file name open the bitmap themselves and dispose
 * it once LoadCore returns. The overloads that take a bitmap leave its lifetime to the caller.
 */
using Dalledor.GdiPlus;

namespace Dalledor.Imaging.GdiPlus
{
	public abstract class ImageMatrixBitmapReader<TMatrix> : IImageMatrixReader<TMatrix, System.Drawing.Bitmap>, IImageMatrixReader<TMatrix, string>
		where TMatrix : class, IImageMatrix
	{
		/// <summary>
		/// Copies each palette entry into a Color24 using red, green and blue only, so alpha is
		/// dropped; a null palette gives null.
		/// </summary>
		protected static Color24[] ConvertPalette(System.Drawing.Imaging.ColorPalette palette)
		{
			if (palette == null)
				return null;

			System.Drawing.Color[] entries = palette.Entries;
			var result = new Color24[entries.Length];
			for (int i = 0; i < entries.Length; ++i)
				result[i] = new Color24(entries[i].R, entries[i].G, entries[i].B);
			return result;
		}

		/// <summary>
		/// Receives a non-null matrix and bitmap; rect is in bitmap pixels and is not range-checked
		/// on this level.
		/// </summary>
		protected abstract void LoadCore(TMatrix matrix, System.Drawing.Bitmap bitmap, System.Drawing.Rectangle rect);

		public void Load(TMatrix matrix, System.Drawing.Bitmap bitmap)
		{
			Verify.Argument.IsNotNull(matrix, nameof(matrix));
			Verify.Argument.IsNotNull(bitmap, nameof(bitmap));

			this.LoadCore(matrix, bitmap, bitmap.GetBounds());
		}

		public void Load(TMatrix matrix, System.Drawing.Bitmap bitmap, System.Drawing.Rectangle rect)
		{
			Verify.Argument.IsNotNull(matrix, nameof(matrix));
			Verify.Argument.IsNotNull(bitmap, nameof(bitmap));

			this.LoadCore(matrix, bitmap, rect);
		}

		public void Load(TMatrix matrix, System.Drawing.Bitmap bitmap, Dalledor.Primitives.Rectangle rect)
		{
			Verify.Argument.IsNotNull(matrix, nameof(matrix));
			Verify.Argument.IsNotNull(bitmap, nameof(bitmap));

			this.LoadCore(matrix, bitmap, rect.ToGDI());
		}

		public void Load(TMatrix matrix, string fileName)
		{
			Verify.Argument.IsNotNull(matrix, nameof(matrix));
			Verify.Argument.IsNeitherNullNorWhitespace(fileName, nameof(fileName));

			// The bitmap exists only for this call, so LoadCore must finish reading it before the
			// using block ends.
			using (var bitmap = new System.Drawing.Bitmap(fileName))
				this.LoadCore(matrix, bitmap, bitmap.GetBounds());
		}

		public void Load(TMatrix matrix, string fileName, System.Drawing.Rectangle rect)
		{
			Verify.Argument.IsNotNull(matrix, nameof(matrix));
			Verify.Argument.IsNeitherNullNorWhitespace(fileName, nameof(fileName));

			using (var bitmap = new System.Drawing.Bitmap(fileName))
				this.LoadCore(matrix, bitmap, rect);
		}

		public void Load(TMatrix matrix, string fileName, Dalledor.Primitives.Rectangle rect)
		{
			Verify.Argument.IsNotNull(matrix, nameof(matrix));
			Verify.Argument.IsNeitherNullNorWhitespace(fileName, nameof(fileName));

			using (var bitmap = new System.Drawing.Bitmap(fileName))
				this.LoadCore(matrix, bitmap, rect.ToGDI());
		}
	}
}

/*
 * Loads and saves image matrices, choosing the path by file extension. On load, .bmp files go
 * straight to ColorMatrix, and any other extension is decoded by GDI+ into a Bitmap and then
 * converted. On save, a Matrix or ColorMatrix with a .bmp name uses its own Save. Anything else
 * goes through a GDI+ bitmap in the format looked up from the extension table. Dialog filters come
 * from localized strings, with English fallbacks.
 */
using Dalledor;
using Dalledor.Imaging;
using Dalledor.Imaging.GdiPlus;
using Dalledor.Localization;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using ColorMatrix = Dalledor.Imaging.ColorMatrix;

namespace Recar2.Algorithms.UI
{
	internal sealed class GdiPlusImageMatrixSerializer : IImageMatrixSerializer
	{
		/// <summary>
		/// Lookup is case-insensitive, so ".PNG" and ".png" both map to PNG.
		/// </summary>
		private static readonly IReadOnlyDictionary<string, ImageFormat> ExtensionToImageFormat =
			new Dictionary<string, ImageFormat>( StringComparer.OrdinalIgnoreCase )
			{
				[ ".bmp" ] = ImageFormat.Bmp,
				[ ".jpg" ] = ImageFormat.Jpeg,
				[ ".jpeg" ] = ImageFormat.Jpeg,
				[ ".png" ] = ImageFormat.Png,
				[ ".gif" ] = ImageFormat.Gif,
				[ ".tif" ] = ImageFormat.Tiff,
				[ ".tiff" ] = ImageFormat.Tiff
			};

		private static LocalizationScope LocalizationScope
		{
			get;
		} = new LocalizationScope( "Recar2.Algorithms.GdiPlusImageMatrixSerializer" );

		/// <summary>
		/// Runs once, before the first use of the type, so the localized filter strings are
		/// registered before any lookup.
		/// </summary>
		static GdiPlusImageMatrixSerializer()
		{
			Locales.LoadFromAssembly( typeof( GdiPlusImageMatrixSerializer ).Assembly );
		}

		public string OpenFileDialogFilter
		{
			get { return Locale.Current.GetString( LocalizationScope + "OpenFileDialogFilter", "All Files (*.*)|*.*" ); }
		}

		public string SaveFileDialogFilter
		{
			get { return Locale.Current.GetString( LocalizationScope + "SaveFileDialogFilter", "Bitmap (*.bmp)|*.bmp" ); }
		}

		public IImageMatrix LoadFromFile( string fileName )
		{
			Verify.Argument.IsNeitherNullNorWhitespace( fileName, nameof( fileName ) );
			var ext = Path.GetExtension( fileName );
			if ( StringComparer.OrdinalIgnoreCase.Equals( ext, ".bmp" ) )
			{
				return ColorMatrix.LoadFrom( fileName );
			}
			else
			{
				// The file is opened read-only and shared for reading. Both the stream and the
				// bitmap are disposed as soon as LoadFrom returns.
				using ( var stream = new FileStream( fileName, FileMode.Open, FileAccess.Read, FileShare.Read ) )
				using ( var bitmap = new Bitmap( stream ) )
				{
					return ColorMatrix.LoadFrom( GdiPlusMatrixReader.Instance, bitmap );
				}
			}
		}

		public void SaveToFile( IImageMatrix imageMatrix, string fileName )
		{
			Verify.Argument.IsNeitherNullNorWhitespace( fileName, nameof( fileName ) );
			var ext = Path.GetExtension( fileName );
			if ( StringComparer.OrdinalIgnoreCase.Equals( ext, ".bmp" ) )
			{
				// Only Matrix and ColorMatrix save natively to .bmp; other matrices fall through
				// to the GDI+ save below.
				if ( imageMatrix is Matrix || imageMatrix is ColorMatrix )
				{
					imageMatrix.Save( fileName );
					return;
				}
			}

			// An extension missing from the table falls back to BMP. For example, "shot.webp" or a
			// name with no extension is written as BMP data under that name.
			if ( !ExtensionToImageFormat.TryGetValue( ext, out var imageFormat ) ) imageFormat = ImageFormat.Bmp;
			using ( var bitmap = imageMatrix.TryCreateBitmap() )
			{
				bitmap.Save( fileName, imageFormat );
			}
		}
	}
}

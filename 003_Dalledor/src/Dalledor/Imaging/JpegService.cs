/*
 * Supplies format-specific services for the JPEG descriptor: reading the image size from JPEG
 * bytes through JpegImageData.ComputeSize, and matching file extensions.
 */
using System;
using System.Runtime.InteropServices;

using Dalledor.Primitives;

namespace Dalledor.Imaging
{
	internal sealed class JpegService : ICompressedFormatService
	{
		public Size ParseHeader( Byte[] data )
		{
			return JpegImageData.ComputeSize( data );
		}

		[return: MarshalAsAttribute( UnmanagedType.U1 )]
		public bool SupportsFileExtension( string fileExtension )
		{	
			// The leading dot is required and case is ignored, so ".JPG" matches and null gives
			// false.
			return string.Equals( fileExtension, ".jpg", StringComparison.OrdinalIgnoreCase) 
				|| string.Equals( fileExtension, ".jpeg", StringComparison.OrdinalIgnoreCase);
		}
	}
}

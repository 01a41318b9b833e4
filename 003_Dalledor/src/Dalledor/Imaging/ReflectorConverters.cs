/*
 * Same-format and decompressing converters for ColorSpaceConverter. Reflector forwards to a
 * supplied delegate, DefaultReflector copies compressed bytes, and Decompressor hands the source,
 * a target pointer and a stride to a decoding delegate.
 */
using System;
using Dalledor.Primitives;

namespace Dalledor.Imaging
{
	internal sealed class Reflector : BaseColorConverter
	{
		private ReflectDelegate _reflectDelegate;

		public Reflector( ImageDataFormat format, ReflectDelegate reflectDelegate )
			: base( format, format )
		{
			// Rejecting a null delegate at construction lets ConvertCore call it without a check.
			if ( reflectDelegate == null ) throw new ArgumentNullException( "reflectDelegate" );
			_reflectDelegate = reflectDelegate;
		}

		protected sealed override void ConvertCore( ImageData source, ImageData target )
		{
			_reflectDelegate( source, target );
		}
	}

	internal sealed class DefaultReflector : BaseColorConverter
	{
		public DefaultReflector( ImageDataFormat format )
			: base( format, format )
		{
		}

		/// <summary>
		/// Copies the compressed data, whose byte count the slice stride holds, into a buffer of
		/// the target's own.
		/// </summary>
		protected override unsafe void ConvertCore( ImageData source, ImageData target )
		{
			int length = source.Slice0.Stride;
			// The target gets a new array-backed buffer of exactly length bytes before the copy,
			// so it shares no memory with the source.
			target.AllocateCompressedImageBuffer( ArrayImageDataBuffer.Allocator, source.Width, source.Height, length );
			Buffer.MemoryCopy( source.Slice0.Pointer.ToPointer(), target.Slice0.Pointer.ToPointer(), length, length );
		}
	}

	internal sealed class Decompressor : BaseToPackedColorConverter
	{
		private readonly DecompressDelegate _decompressDelegate;

		public Decompressor( ImageDataFormat sourceFormat, ImageDataFormat targetFormat, DecompressDelegate decompressDelegate )
			: base( sourceFormat, targetFormat )
		{
			if ( decompressDelegate == null )
			{
				throw new ArgumentNullException( "decompressDelegate" );
			}
			_decompressDelegate = decompressDelegate;
		}

		protected sealed override unsafe void ConvertCore( ImageData source, ImageData target )
		{
			// Both overloads end in the same delegate; this one takes the pointer and stride from
			// the target's first slice.
			this._decompressDelegate( source, (Byte*) target.Slice0.Pointer.ToPointer(), target.Slice0.Stride );
		}

		protected sealed override unsafe void ConvertCore( ImageData source, IntPtr target, Int32 targetStride )
		{
			// Used when the caller supplies raw memory, with the stride describing the caller's
			// rows.
			this._decompressDelegate( source, (Byte*) target.ToPointer(), targetStride );
		}
	}
}

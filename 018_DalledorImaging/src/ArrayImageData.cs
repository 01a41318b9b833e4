/*
 * Wraps a managed byte array as raw image memory. The array is pinned so that Scan0, the base
 * class's pointer, can address it, optionally starting past an offset. The pin is released when
 * the array is replaced or when the instance is disposed.
 */
namespace Dalledor.Imaging {

	using System;
	using System.Drawing;
	using System.Runtime.InteropServices;

	public class ArrayImageData : ImageData, ISupportAllocate {
		/// <summary>
		/// Pin on the current Data array. It stays default, and so unallocated, while Data is null.
		/// </summary>
		private GCHandle _gch;

		public ArrayImageData(byte[] data, int offset, int width, int height, int stride, ImageDataFormat format)
			: base(IntPtr.Zero, width, height, stride, format) {
			UpdateArrayRef(data, offset);
		}

		public ArrayImageData(byte[] data, int width, int height, int stride, ImageDataFormat format)
			: base(IntPtr.Zero, width, height, stride, format) {
			UpdateArrayRef(data, 0);
		}

		public ArrayImageData(byte[] data, int offset, Size size, int stride, ImageDataFormat format)
			: base(IntPtr.Zero, size, stride, format) {
			UpdateArrayRef(data, offset);
		}

		public ArrayImageData(byte[] data, Size size, int stride, ImageDataFormat format)
			: base(IntPtr.Zero, size, stride, format) {
			UpdateArrayRef(data, 0);
		}

		public byte[] Data {
			get;
			private set;
		}

		public int Offset {
			get;
			private set;
		}

		/// <summary>
		/// Frees any earlier pin before pinning the new array, so swapping arrays holds at most one
		/// pin. For example, offset 54 makes Scan0 the address of data[54]. A null array leaves
		/// Scan0 at zero, with no pin.
		/// </summary>
		protected void UpdateArrayRef(byte[] data, int offset) {
			Verify.Argument.IsNotNegative(offset, "offset");
			Verify.State.IsFalse(IsDisposed, "This instance is disposed.");

			if (_gch.IsAllocated) {
				_gch.Free();
			}

			Data = data;
			Offset = offset;

			if (data == null) {
				Scan0 = IntPtr.Zero;
				return;
			}
			// Pinning keeps the garbage collector from moving the array while Scan0 points into
			// it.
			_gch = GCHandle.Alloc(data, GCHandleType.Pinned);
			if (offset == 0) {
				Scan0 = _gch.AddrOfPinnedObject();
				return;
			}
			Scan0 = _gch.AddrOfPinnedObject() + offset;
		}

		/// <summary>
		/// Replaces the array only when its length differs. Stride is then set to the whole byte
		/// count.
		/// </summary>
		public void Allocate(int size) {
			Verify.Argument.IsNotNegative(size, "size");
			if (Data == null || Data.Length != size) {
				UpdateArrayRef(new byte[size], 0);
			}
			Stride = size;
		}

		/// <summary>
		/// Releases the pin before base disposal, so the array can be collected and moved again.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (_gch.IsAllocated) {
				_gch.Free();
			}
			base.Dispose(disposing);
		}
	}

}

using Dalledor.Framework;
using Dalledor.Imaging;
using Xunit;

namespace Recar2.Tests.DalledorFramework
{
	public class ImageReferenceTests
	{
		[Fact]
		public void PooledImageReturnsToTheAllocatorWhenItsLastReferenceLetsGo()
		{
			using var allocator = new ImageDataAllocator();
			using var frame = new Reference<ImageData>();
			Assert.True(allocator.TryAllocate(frame, ImageDataFormat.BGR24, 8, 4));
			ImageData image = frame.Value;
			long used = allocator.UsedMemory;
			Assert.True(used > 0);

			// A subscriber's copy keeps the buffer in use after the producer lets go of it.
			using var copy = frame.Copy();
			frame.UnreferenceValue();
			Assert.False(frame.HasValue);
			Assert.Same(image, copy.Value);
			Assert.Equal(used, allocator.UsedMemory);

			copy.Dispose();
			Assert.Equal(0, allocator.UsedMemory);

			// The next frame of the same size and format gets the pooled buffer back.
			using var next = new Reference<ImageData>();
			Assert.True(allocator.TryAllocate(next, ImageDataFormat.BGR24, 8, 4));
			Assert.Same(image, next.Value);
		}
	}
}

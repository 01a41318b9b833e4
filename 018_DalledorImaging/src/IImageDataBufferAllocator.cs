namespace Dalledor.Imaging
{
    /// <summary>
    /// Provides support for allocation and disposal ImageDataBuffers
    /// </summary>
    public interface IImageDataBufferAllocator
    {
        int Align { get; }

        IImageDataBuffer Allocate(int size);
    }
}

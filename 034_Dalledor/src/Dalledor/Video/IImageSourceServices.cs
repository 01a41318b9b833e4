using System;

namespace Dalledor.Video
{
    /// <summary>
    /// The services an image source offers, by type; an observer is told of a service when it is
    /// published and when it is withdrawn.
    /// </summary>
    public interface IImageSourceServices
    {
        /// <summary>Observes the service of type T; disposing the result ends the subscription.</summary>
        IDisposable Subscribe<T>(IServiceObserver<T> observer) where T : class;
    }

    /// <summary>
    /// Publishes the services of an image source.
    /// </summary>
    public interface IImageSourceServicesPublisher
    {
        /// <summary>Publishes the service of type T, or withdraws it when null.</summary>
        void PublishService<T>(T service) where T : class;
    }

    /// <summary>
    /// Adds a service to an image source; disposing the result of <see cref="Enable"/> removes it.
    /// </summary>
    public interface IImageSourceExtension<in TImageSource> where TImageSource : IImageSource
    {
        IDisposable Enable(TImageSource imageSource, IImageSourceServicesPublisher publisher);
    }
}

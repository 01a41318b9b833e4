using System;
using System.Threading.Tasks;
using Dalledor.Framework;
using Dalledor.Imaging;

namespace Dalledor.Video
{
    /// <summary>
    /// What can be read of an image source without changing it: its description and state.
    /// </summary>
    public interface IReadOnlyImageSource
    {
        /// <summary>Occurs when <see cref="State"/> changed.</summary>
        event EventHandler StateChanged;

        ImageSourceDescription Description { get; }

        ImageSourceState State { get; }
    }

    /// <summary>
    /// A source of images (a camera, a file, a test pattern): it is opened and closed through
    /// <see cref="ChangeStateAsync"/>, hands its frames to the subscribers of <see cref="Images"/>
    /// and offers further services (setup, configuration, control) through <see cref="Services"/>.
    /// </summary>
    public interface IImageSource : IReadOnlyImageSource, IDisposable
    {
        /// <summary>Gets the frames of the source.</summary>
        IImageSourceImages Images { get; }

        /// <summary>Gets the services of the source.</summary>
        IImageSourceServices Services { get; }

        /// <summary>Brings the source to the target state.</summary>
        Task ChangeStateAsync(ImageSourceTargetState targetState);
    }

    /// <summary>
    /// The frames of an image source: each subscriber is called with every frame.
    /// </summary>
    public interface IImageSourceImages
    {
        /// <summary>Occurs when <see cref="HasSubscribers"/> changed.</summary>
        event EventHandler HasSubscribersChanged;

        /// <summary>Gets a value telling whether anyone receives the frames.</summary>
        bool HasSubscribers { get; }

        /// <summary>Calls the delegate with every frame (read-only) until the result is disposed.</summary>
        IDisposable Subscribe(DataReceivedDelegate<IReadOnlyReference<ImageData>> onPublish);

        /// <summary>Calls the delegate with every frame, as the options say, until the result is disposed.</summary>
        IDisposable Subscribe(DataReceivedDelegate<IReadOnlyReference<ImageData>> onPublish, ImageSourceSubscriptionOptions options);
    }

    /// <summary>
    /// Makes image sources of one kind.
    /// </summary>
    public interface IImageSourceFactory
    {
        /// <summary>Gets the description of the kind of source.</summary>
        ImageSourceDescription Description { get; }

        IImageSource Create();
    }
}

using System;

namespace Dalledor.Video
{
    /// <summary>
    /// An image provider over a finite sequence of frames (a file, a folder of images) that can be
    /// moved through frame by frame.
    /// </summary>
    [Obsolete("VideoSource and related types are deprecated. Use IImageSource instead.")]
    public interface IImageProviderController : IImageProvider
    {
        /// <summary>Occurs before the current frame changes.</summary>
        event EventHandler<CurrentChangingEventArgs> CurrentChanging;

        /// <summary>Occurs after the current frame changed.</summary>
        event EventHandler<CurrentChangedEventArgs> CurrentChanged;

        /// <summary>Gets the number of frames.</summary>
        int Count { get; }

        /// <summary>Gets or sets the number of the current frame.</summary>
        int Current { get; set; }

        /// <summary>Gets or sets a value telling whether play starts over after the last frame.</summary>
        bool IsRotate { get; set; }

        bool GoFirst();

        bool GoLast();

        bool GoNext();

        bool GoPrev();
    }
}

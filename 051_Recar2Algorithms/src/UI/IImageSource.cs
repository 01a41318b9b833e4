using System;

using Dalledor.Imaging;

namespace Recar2.Algorithms.UI
{
    /// <summary>
    /// Interface for any image source (photo, video or camera).
    /// </summary>
    public interface IImageSource
    {
        /// <summary>
        /// Occurs when value of <see cref="IImageSource.IsVideo"/> property has changed.
        /// </summary>
        event EventHandler IsVideoChanged;

        /// <summary>
        /// Occurs when image matrix has been updated.
        /// </summary>
        event EventHandler ImageMatrixUpdated;

        /// <summary>
        /// Occurs when <see cref="IImageSource.ImageMatrix"/> property has changed.
        /// </summary>
        event EventHandler ImageMatrixChanged;



        /// <summary>
        /// Gets a Boolean value indicating whether current image source is processing image data in separate thread.
        /// </summary>
        bool IsVideo { get; }

        /// <summary>
        /// Gets or sets a Boolean value indicating whether this instance is enabled.
        /// If <see cref="ConfigurableImageSource.IsActive"/> set to <value>true</value>, 
        /// input matrices in current <see cref="IAlgorithmPipeline"/> and image matrices of current configurator are bound directly.
        /// </summary>
        bool IsActive { get; set; }


        /// <summary>
        /// Gets a current <see cref="IImageMatrix"/> instance.
        /// </summary>
        IImageMatrix ImageMatrix { get; }
    }
}

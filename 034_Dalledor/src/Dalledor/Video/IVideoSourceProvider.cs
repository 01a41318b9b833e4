using System;
using Dalledor.Setup;

namespace Dalledor.Video
{
    /// <summary>
    /// Makes video sources of one kind and their setup controls. The configuration type that stores
    /// their settings is named by <see cref="VideoSourceConfigurationAttribute"/> on the provider.
    /// </summary>
    [Obsolete("VideoSource and related types are deprecated. Use IImageSource instead.")]
    public interface IVideoSourceProvider
    {
        /// <summary>Gets the display name of the kind of source.</summary>
        string Name { get; }

        /// <summary>Gets the description of the kind of source.</summary>
        string Description { get; }

        /// <summary>Gets the type of the sources made here.</summary>
        Type SourceType { get; }

        /// <summary>Makes a new source.</summary>
        IVideoSource CreateVideoSource();

        /// <summary>Makes the control that sets up the source.</summary>
        ISetupControl CreateSetupControl(IVideoSource source);
    }
}

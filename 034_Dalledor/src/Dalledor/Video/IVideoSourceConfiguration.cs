using System;
using Dalledor.Storage;

namespace Dalledor.Video
{
    /// <summary>
    /// Saves and loads the settings of video sources of one kind.
    /// </summary>
    [Obsolete("VideoSource and related types are deprecated. Use IImageSource instead.")]
    public interface IVideoSourceConfiguration
    {
        /// <summary>Gets a value telling whether the kind has settings common to all its sources.</summary>
        bool HasGlobalConfiguration { get; }

        void SaveGlobalConfiguration(IObjectStorageWriter writer);

        void LoadGlobalConfiguration(IObjectStorageReader reader);

        void SaveVideoSourceConfiguration(IVideoSource videoSource, IObjectStorageWriter writer);

        void LoadVideoSourceConfiguration(IVideoSource videoSource, IObjectStorageReader reader);
    }
}

using System;
using System.Collections.Generic;
using Dalledor.Imaging;

namespace Dalledor.Video
{
    /// <summary>
    /// Makes the video file object that reads a file of a given kind.
    /// </summary>
    public interface IVideoFileFactory
    {
        /// <summary>Gets the matrix types the files made here can be read into.</summary>
        IEnumerable<Type> SupportedMatrixTypes { get; }

        /// <summary>Makes one matrix of each supported type.</summary>
        IEnumerable<IImageMatrix> CreateSupportedMatrixes();

        /// <summary>Makes the video file object for the file at the path (not yet opened).</summary>
        VideoFile Create(string path, bool hasPalette);
    }
}

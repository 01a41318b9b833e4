using Dalledor.AppServices;
using Dalledor.Storage;

namespace Dalledor.Video
{
    /// <summary>
    /// Represents descriptor of <see cref="DirectoryImageSource"/>.
    /// </summary>
    public class DirectoryImageSourceParameters
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DirectoryImageSourceParameters"/> class.
        /// </summary>
        /// <param name="directory">Source directory.</param>
        /// <param name="extensions">Files extension in source directory. Separator is a comma. For example, "bmp,jpg,png".</param>
        /// <param name="repeat">Whether to repeat reading of files.</param>
        /// <param name="frameDelay">Delay between between frames in milliseconds.</param>
        /// <param name="frameRepeat">The number of frames to repeat.</param>
        public DirectoryImageSourceParameters(
            string directory, string extensions, bool repeat, int frameDelay, int frameRepeat)
        {
            // Both values must be positive; zero or a negative number throws here and also when
            // stored values are loaded.
            Verify.Argument.IsPositive(frameDelay, nameof(frameDelay));
            Verify.Argument.IsPositive(frameRepeat, nameof(frameRepeat));

            Directory = directory;
            Extensions = extensions;
            Repeat = repeat;
            FrameDelay = frameDelay;
            FrameRepeat = frameRepeat;
        }

        /// <summary>
        /// Gets the source directory.
        /// </summary>
        public string Directory { get; }

        /// <summary>
        /// Gets the files extension in source directory. Separator is a comma.
        /// </summary>
        public string Extensions { get; }

        /// <summary>
        /// Gets a value indicating whether to repeat reading of files.
        /// </summary>
        public bool Repeat { get; }

        /// <summary>
        /// Gets the delay between frames in milliseconds.
        /// </summary>
        public int FrameDelay { get; }

        /// <summary>
        /// Gets the number of frames to repeat.
        /// </summary>
        public int FrameRepeat { get; }

        /// <summary>
        /// Gets a serializer of parameters of <see cref="DirectoryImageSource"/>. Class cannot be inherited.
        /// </summary>
        public static IParametersSerializer<DirectoryImageSourceParameters> Serializer { get; } = new SerializerImpl();

        /// <summary>
        /// Gets settings by default.
        /// </summary>
        public static DirectoryImageSourceParameters Defaults { get; } = new DirectoryImageSourceParameters(
            "", "bmp,jpg,jpeg,jpe,png,gif,tif,tiff", true, 40, 1);

        /// <summary>
        /// Each key falls back to its default when missing, so an incomplete stored configuration
        /// still loads.
        /// </summary>
        private sealed class SerializerImpl : IParametersSerializer<DirectoryImageSourceParameters>
        {
            public DirectoryImageSourceParameters Load(IObjectStorageReader reader)
            {
                Verify.Argument.IsNotNull(reader, nameof(reader));

                // The key names match the ones the deprecated DirectoryVideoSourceConfiguration
                // writes, so older stored settings load into the new parameters.
                return new DirectoryImageSourceParameters(
                    reader.TryReadParameter("Directory", "Value", Defaults.Directory),
                    reader.TryReadParameter("Extensions", "Value", Defaults.Extensions),
                    reader.TryReadParameter("Repeat", Defaults.Repeat),
                    reader.TryReadParameter("FrameDelay", Defaults.FrameDelay),
                    reader.TryReadParameter("FrameRepeat", Defaults.FrameRepeat));
            }

            public void Save(DirectoryImageSourceParameters parameters, IObjectStorageWriter writer)
            {
                Verify.Argument.IsNotNull(parameters, nameof(parameters));
                Verify.Argument.IsNotNull(writer, nameof(writer));

                writer.WriteParameter("Directory", "Value", parameters.Directory);
                writer.WriteParameter("Extensions", "Value", parameters.Extensions);
                writer.WriteParameter("Repeat", parameters.Repeat);
                writer.WriteParameter("FrameDelay", parameters.FrameDelay);
                writer.WriteParameter("FrameRepeat", parameters.FrameRepeat);
            }
        }

    }
}

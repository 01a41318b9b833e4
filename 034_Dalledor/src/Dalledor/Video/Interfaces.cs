using System;

using Dalledor.Imaging;
using Dalledor.Setup;
using Dalledor.Storage;

namespace Dalledor.Video
{
    /// <summary>
    /// Provides base functionality for implementing video source configuration.
    /// </summary>
    /// <typeparam name="T"> Type of the video source to be configured. </typeparam>
    [Obsolete("VideoSource and related types are deprecated. Use IImageSource instead.")]
    public abstract class VideoSourceConfiguration<T> : IVideoSourceConfiguration
        where T : class, IVideoSource
    {
        /// <param name="hasGlobalConfiguration"> 
        /// Shows whether this configuration has common properties for all instances of video source. 
        /// </param>
        protected VideoSourceConfiguration(bool hasGlobalConfiguration = false)
        {
            // Fixed at construction; the global save and load methods check it on every call, so a
            // configuration built without it can never use them.
            HasGlobalConfiguration = hasGlobalConfiguration;
        }

        /// <summary>
        /// Saves this configuration to the specified storage object using the specified writer. Saves common properties for all instances of video source.
        /// </summary>
        protected virtual void SaveGlobalConfigurationCore(IObjectStorageWriter writer)
        {
        }

        /// <summary>
        /// Loads this configuration from the specified storage object using the specified reader. Loads common properties for all instances of video source.
        /// </summary>
        protected virtual void LoadGlobalConfigurationCore(IObjectStorageReader reader)
        {
        }

        /// <summary>
        /// Saves this configuration to the specified storage object using the specified writer.
        /// </summary>
        protected abstract void SaveVideoSourceConfigurationCore(T videoSource, IObjectStorageWriter writer);

        /// <summary>
        /// Loads this configuration from the specified storage object using the specified reader.
        /// </summary>
        protected abstract void LoadVideoSourceConfigurationCore(T videoSource, IObjectStorageReader reader);

        /// <inheritdoc />
        public bool HasGlobalConfiguration { get; }

        /// <inheritdoc />
        public void SaveGlobalConfiguration(IObjectStorageWriter writer)
        {
            // The state check runs before the argument check, so a call on a configuration without
            // global settings fails on state even when the writer is null.
            Verify.State.IsTrue(HasGlobalConfiguration, "This video source does not have global configuration.");
            Verify.Argument.IsNotNull(writer, nameof(writer));

            SaveGlobalConfigurationCore(writer);
        }

        /// <inheritdoc />
        public void LoadGlobalConfiguration(IObjectStorageReader reader)
        {
            // Same order as in saving: missing global support is reported before a null reader.
            Verify.State.IsTrue(HasGlobalConfiguration, "This video source does not have global configuration.");
            Verify.Argument.IsNotNull(reader, nameof(reader));

            LoadGlobalConfigurationCore(reader);
        }

        #region IVideoSourceConfiguration Members

        /// <inheritdoc />
        public void SaveVideoSourceConfiguration(IVideoSource videoSource, IObjectStorageWriter writer)
        {
            Verify.Argument.IsNotNull(videoSource, nameof(videoSource));
            Verify.Argument.IsNotNull(writer, nameof(writer));

            // The "as" cast yields null for any source that is not a T, which the next check turns
            // into an argument error instead of a null reference in the core method.
            var vs = videoSource as T;
            Verify.Argument.IsTrue(vs != null, nameof(videoSource), "Unsupported video source type.");

            SaveVideoSourceConfigurationCore(vs, writer);
        }

        /// <inheritdoc />
        public void LoadVideoSourceConfiguration(IVideoSource videoSource, IObjectStorageReader reader)
        {
            Verify.Argument.IsNotNull(videoSource, nameof(videoSource));
            Verify.Argument.IsNotNull(reader, nameof(reader));

            // A source of the wrong type is rejected here, so the core loader only ever receives a
            // non-null T.
            var vs = videoSource as T;
            Verify.Argument.IsTrue(vs != null, nameof(videoSource), "Unsupported video source type.");

            LoadVideoSourceConfigurationCore(vs, reader);
        }
        #endregion
    }

    /// <summary>
    /// Constitutes an attribute, used to link a video source provider with a configuration type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = false, Inherited = false)]
    [Obsolete("VideoSource and related types are deprecated. Use IImageSource instead.")]
    public class VideoSourceConfigurationAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VideoSourceConfigurationAttribute"/> class.
        /// </summary>
        public VideoSourceConfigurationAttribute(Type configurationType)
        {
            // Checked when the attribute is constructed, so a type that does not implement the
            // configuration interface fails on attribute lookup rather than later on use.
            Verify.Argument.IsNotNull(configurationType, nameof(configurationType));
            Verify.Argument.IsTrue(typeof(IVideoSourceConfiguration).IsAssignableFrom(configurationType), nameof(configurationType), "Must implement " + nameof(IVideoSourceConfiguration) + ".");

            ConfigurationType = configurationType;
        }

        /// <summary>
        /// Gets the type, linked with the a video source provider.
        /// </summary>
        public Type ConfigurationType { get; }
    }
}

using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;

using Dalledor.Reflection;

namespace Dalledor.Video
{
    /// <summary>
    /// Shows the tag, used to add the video source name to messages.
    /// </summary>
    [Obsolete("VideoSource and related types are deprecated. Use IImageSource instead.")]
    public struct VideoSourceTag
    {
        /// <summary>
        /// Shows the default text, displayed when the <see cref="Source" /> property value is <see langword="null" />.
        /// </summary>
        public static String NoneText = "<none>";

        /// <summary>
        /// Initializes a new instance of the <see cref="VideoSourceTag" /> structure using the specified value for the <see cref="Source" /> property.
        /// </summary>
        public VideoSourceTag(IImageProvider source)
        {
            Source = source;
        }

        /// <summary>
        /// Gets a source of images, associated with this tag.
        /// </summary>
        public IImageProvider Source { get; }

        /// <summary>
        /// Gets a string representation of the source of images. If the value of the <see cref="Source" /> property is <see langword="null" />, the method returns
        /// the value of the <see cref="NoneText" /> field. If the value of the <see cref="Source" /> property is not null, the method returns the <see cref="IImageProvider.Name"/> property value.
        /// </summary>
        public override String ToString()
        {
            // A null source never throws here; the shared NoneText is shown instead, and since
            // that field is public and writable, changing it changes every tag.
            return Source != null ? Source.Name : NoneText;
        }
    }

    /// <summary>
    /// Contains extension methods for the <see cref="IVideoSourceProvider"/> type.
    /// </summary>
    [Obsolete("VideoSource and related types are deprecated. Use IImageSource instead.")]
    public static class VideoSourceProviderExtensions
    {
        /// <summary>
        /// Gets a video source configuration object associated with the video source provider. Returns null if the specified video source provider doesn't possess
        /// an associated configuration type.
        /// </summary>
        public static IVideoSourceConfiguration TryGetConfiguration(this IVideoSourceProvider videoSourceProvider)
        {
            Verify.Argument.IsNotNull(videoSourceProvider, nameof(videoSourceProvider));

            // No attribute on the provider's own type means no configuration; the attribute is not
            // inherited, so subclasses need their own.
            var configurationType = GetConfigurationType(videoSourceProvider);
            if (configurationType == null)
                return null;

            // Only public instance constructors that can be satisfied with the provider as the
            // sole available value are considered; the one using the most parameters wins, so a
            // constructor taking the provider beats a parameterless one.
            var constructorInvoker = ParameterValueMatcher
                .FindInvokableConstructors(configurationType, new IParameterValue[] { ParameterValue.Create(videoSourceProvider) }, BindingFlags.Instance | BindingFlags.Public)
                .OrderByDescending(c => c.ParameterValuesCount)
                .FirstOrDefault();

            // Returns null when no constructor matches or the created object is not a
            // configuration, rather than throwing.
            return constructorInvoker?.Invoke() as IVideoSourceConfiguration;
        }

        private static Type GetConfigurationType(IVideoSourceProvider videoSourceProvider)
        {
            var configuration = Attribute.GetCustomAttribute(videoSourceProvider.GetType(), typeof(VideoSourceConfigurationAttribute)) as VideoSourceConfigurationAttribute;

            return configuration?.ConfigurationType;
        }
    }
}

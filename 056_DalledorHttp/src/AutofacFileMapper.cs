using System.IO;
using Autofac;
using Dalledor.Http.Content;
using Dalledor.Verify;

namespace Dalledor.Http
{
    internal sealed class AutofacFileMapper : AutofacContentMapper, IFileMapper
    {
        /// <summary>
        /// CodeBase is a URI, so it is converted to a local path before the directory is taken; the
        /// value is recomputed on each access.
        /// </summary>
        [NotNull]
        private static string DefaultRootDirectory =>
            Path.GetDirectoryName(
                new System.Uri(typeof(AutofacFileMapper).Assembly.CodeBase).LocalPath);

        public AutofacFileMapper(
            [NotNull] AutofacHttpServiceBuilder httpServicesBuilder,
            [CanBeNull] string rootDirectory,
            [CanBeNull] ContentMappingConfiguration configuration)
                : base(
                    httpBuilder: httpServicesBuilder,
                    configuration: configuration)
        {
            // The default is computed only when rootDirectory is null; an empty string is kept as
            // given.
            this.RootDirectory = rootDirectory ?? DefaultRootDirectory;
        }

        [NotNull]
        public string RootDirectory { get; }

        protected override ContentMetadata GetDefaultContentMetadata(string resourceName)
        {
            return FileContentSource.GetDefaultMetadata(resourceName);
        }

        /// <summary>
        /// Path.Combine returns fileName unchanged when it is rooted, so absolute names bypass
        /// RootDirectory; 'site.css' under root 'C:\app' gives 'C:\app\site.css'.
        /// </summary>
        protected override string FormatResourceName(string resourceName)
        {
            return Path.Combine(this.RootDirectory, resourceName);
        }

        /// <summary>
        /// Built from the combined path, so the same file mapped twice yields the same source name.
        /// </summary>
        protected override string FormatSourceName(string resourceName)
        {
            return "file://" + resourceName;
        }

        /// <summary>
        /// The source is bound to the full path and the metadata, which MapCore derived from the
        /// full path when none was given.
        /// </summary>
        protected override void RegisterSource(string resourceName, ContentMetadata metadata, string sourceName)
        {
            this.HttpBuilder.Builder
                .RegisterType<FileContentSource>()
                    .WithParameter(TypedParameter.From(resourceName))
                    .WithParameter(TypedParameter.From(metadata))
                    .Named<IContentSource>(sourceName)
                    .SingleInstance();
        }

        public IFileMapper Map(
            string fileName,
            string relativeUri,
            ContentMetadata metadata,
            IContentTransform transform,
            CacheControl cacheControl,
            ContentCacheConfiguration cacheConfiguration,
            ContentCompression compression)
        {
            base.MapCore(
                resourceName: fileName,
                relativeUri: relativeUri,
                metadata: metadata,
                transform: transform,
                cacheControl: cacheControl,
                cacheConfiguration: cacheConfiguration,
                compression: compression);

            return this;
        }
    }
}

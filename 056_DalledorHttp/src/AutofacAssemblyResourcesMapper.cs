using System.IO;
using System.Reflection;
using Autofac;
using Dalledor.Http.Content;
using Dalledor.Verify;

namespace Dalledor.Http
{
    internal sealed class AutofacAssemblyResourcesMapper : AutofacContentMapper, IResourceMapper
    {
        public AutofacAssemblyResourcesMapper(
            [NotNull] AutofacHttpServiceBuilder httpServicesBuilder,
            [NotNull] Assembly resourcesAssembly,
            [CanBeNull] string resourcesRoot,
            [CanBeNull] ContentMappingConfiguration configuration)
                : base(
                    httpBuilder: httpServicesBuilder,
                    configuration: configuration)
        {
            // Only the assembly is checked; resourcesRoot may be null or whitespace, and in that
            // case FormatResourceName adds no prefix.
            Argument.IsNotNull(resourcesAssembly, nameof(resourcesAssembly));

            this.ResourcesAssembly = resourcesAssembly;
            this.ResourcesRoot = resourcesRoot;
        }

        [NotNull]
        public Assembly ResourcesAssembly { get; }

        [NotNull]
        public string ResourcesRoot { get; }

        protected override ContentMetadata GetDefaultContentMetadata(string resourceName)
        {
            return AssemblyResourceContentSource.GetDefaultMetadata(
                assembly: this.ResourcesAssembly,
                resourceName: resourceName);
        }

        /// <summary>
        /// Replaces both platform path separators with dots, so 'css/site.css' or 'css\site.css'
        /// becomes 'css.site.css'; case and all other characters are kept.
        /// </summary>
        private static string CanonizeResourceName(string resourceName)
        {
            return resourceName
                .Replace(Path.DirectorySeparatorChar, '.')
                .Replace(Path.AltDirectorySeparatorChar, '.');
        }

        protected override string FormatResourceName(string resourceName)
        {
            resourceName = CanonizeResourceName(resourceName);

            // The root is concatenated without adding a separator, so it must end with its own
            // dot: root 'App.Web.' with 'css/site.css' yields 'App.Web.css.site.css'.
            if (!string.IsNullOrWhiteSpace(this.ResourcesRoot))
            {
                return this.ResourcesRoot + resourceName;
            }
            else
            {
                return resourceName;
            }
        }

        protected override string FormatSourceName(string resourceName)
        {
            return "resources://" + this.ResourcesAssembly.GetName().Name + "/" + resourceName;
        }

        /// <summary>
        /// Exposes the same formatting to IResourceMapper callers, so they can compute the manifest
        /// name a mapping will use.
        /// </summary>
        string IResourceMapper.FormatResourceName(string resourceName)
        {
            return this.FormatResourceName(resourceName);
        }

        protected override void RegisterSource(string resourceName, ContentMetadata metadata, string sourceName)
        {
            // Each mapping registers its own singleton source bound to this assembly, the
            // formatted name and the metadata; nothing is created until the container resolves
            // that name.
            this.HttpBuilder.Builder
                .RegisterType<AssemblyResourceContentSource>()
                    .WithParameter(TypedParameter.From(this.ResourcesAssembly))
                    .WithParameter(TypedParameter.From(resourceName))
                    .WithParameter(TypedParameter.From(metadata))
                    .Named<IContentSource>(sourceName)
                    .SingleInstance();
        }

        public IResourceMapper Map(
            string resourceName,
            string relativeUri,
            ContentMetadata metadata,
            IContentTransform transform,
            CacheControl cacheControl,
            ContentCacheConfiguration cacheConfiguration,
            ContentCompression compression)
        {
            base.MapCore(
                resourceName: resourceName,
                relativeUri: relativeUri,
                metadata: metadata,
                transform: transform,
                cacheControl: cacheControl,
                cacheConfiguration: cacheConfiguration,
                compression: compression);

            // Returns this mapper so mapping calls can be chained.
            return this;
        }
    }
}

/*
 * Serves one embedded manifest resource of an assembly as content. Each call to OpenContentStream
 * opens a new resource stream and pairs it with the same fixed metadata. GetDefaultMetadata builds
 * that metadata from the MIME type of the resource name, the assembly's resources ETag attribute
 * and its compile timestamp attribute; when an attribute is absent, its part is null.
 */
using System;
using System.Reflection;
using Dalledor.Diagnostics.Logs;

namespace Dalledor.Http.Content
{
    public class AssemblyResourceContentSource : IContentSource
    {
        private static readonly ILog Log = LogManager.GetLog(typeof(AssemblyResourceContentSource));

        private static string GetEntityTag(Assembly assembly)
        {
            var attr = assembly.GetCustomAttribute<AssemblyResourcesEtagAttribute>();
            return attr?.Etag;
        }
        private static DateTime? GetCompileTimestamp(Assembly assembly)
        {
            var attr = assembly.GetCustomAttribute<AssemblyCompileTimestampAttribute>();
            return attr?.Timestamp;
        }

        /// <summary>
        /// Both attribute lookups are made on every call; nothing is cached here.
        /// </summary>
        public static ContentMetadata GetDefaultMetadata(Assembly assembly, string resourceName)
        {
            Verify.Argument.IsNotNull(assembly, nameof(assembly));
            Verify.Argument.IsNeitherNullNorWhitespace(resourceName, nameof(resourceName));

            return new ContentMetadata
            (
                MimeType.FromResourceName(resourceName),
                GetEntityTag(assembly),
                GetCompileTimestamp(assembly)
            );
        }

        /// <summary>
        /// contentMetadata is not checked and may be null, in which case no metadata headers are
        /// written for this resource.
        /// </summary>
        public AssemblyResourceContentSource(Assembly assembly, string resourceName, ContentMetadata contentMetadata)
        {
            Verify.Argument.IsNotNull(assembly, nameof(assembly));
            Verify.Argument.IsNeitherNullNorWhitespace(resourceName, nameof(resourceName));

            Assembly = assembly;
            ResourceName = resourceName;
            ContentMetadata = contentMetadata;
        }

        public Assembly Assembly { get; }
        public string ResourceName { get; }
        public ContentMetadata ContentMetadata { get; }

        public IContentStream OpenContentStream(bool metadataOnly)
        {
            // With metadataOnly the data stream is null and only headers can be produced.
            // Otherwise the returned ContentStream owns the new resource stream and disposes it. A
            // name not present in the assembly also gives a null stream.
            return new ContentStream
            (
                metadataOnly 
                    ? null 
                    : Assembly.GetManifestResourceStream(ResourceName), 
                ContentMetadata
            );
        }
    }
}

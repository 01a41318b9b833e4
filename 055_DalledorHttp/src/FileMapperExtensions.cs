/*
 * Registers every file under the mapper's root that fits a file-name wildcard, each under a
 * resource URI built from the same wildcard captures. Files are found with
 * Directory.EnumerateFiles and then filtered again by WildcardPattern.Match. Each capture is fed
 * into the resource pattern, and mapper.Map is called once per file with the shared transform,
 * cache and compression settings. The mapper is returned for chaining.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Dalledor.Http.Content;

namespace Dalledor.Http {
    public static class FileMapperExtensions {
        public static IFileMapper MapAll(
            this IFileMapper mapper,
            string fileNamePattern,
            string resourceUriPattern,
            SearchOption searchOption              = SearchOption.AllDirectories,
            IContentTransform transform            = null,
            CacheControl cacheControl              = null,
            ContentCacheConfiguration cacheConfiguration = null,
            ContentCompression compression         = ContentCompression.Default
        ) {
            Verify.Argument.IsNotNull(mapper, nameof(mapper));
            Verify.Argument.IsNeitherNullNorEmpty(fileNamePattern, nameof(fileNamePattern));
            Verify.Argument.IsNeitherNullNorEmpty(resourceUriPattern, nameof(resourceUriPattern));

            string rootDirectory = mapper.RootDirectory;

            // The trailing separator makes the Substring below strip the root and its separator:
            // with root "/srv/www", "/srv/www/css/a.css" becomes "css/a.css".
            if (!rootDirectory.EndsWith(Path.DirectorySeparatorChar.ToString())) {
                rootDirectory += Path.DirectorySeparatorChar;
            }

            var filePattern     = new WildcardPattern(fileNamePattern);
            var resourcePattern = new WildcardPattern(resourceUriPattern);
            // fileNamePattern serves both as the file-system search pattern and as the wildcard
            // that yields captures. Files the search returns but Match rejects with null are
            // skipped.
            IEnumerable<string> filePaths = Directory.EnumerateFiles(rootDirectory, fileNamePattern, searchOption);

            foreach (string filePath in filePaths) {
                string filePathRelative = filePath.Substring(rootDirectory.Length);
                string[] parameters     = filePattern.Match(filePathRelative);

                if (parameters != null) {
                    for (int i = 0; i < parameters.Length; i++) {
                        // Windows subpaths in captures become forward-slash URI segments, so
                        // "css\a" formats as "css/a".
                        parameters[i] = parameters[i].Replace('\\', '/');
                    }

                    string resourceUri = resourcePattern.Format(parameters);

                    mapper.Map(
                        filePathRelative,
                        resourceUri,
                        null,
                        transform,
                        cacheControl,
                        cacheConfiguration,
                        compression
                    );
                }
            }

            return mapper;
        }
    }
}

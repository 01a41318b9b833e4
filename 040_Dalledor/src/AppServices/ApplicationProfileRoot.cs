/*
 * A profile root folder holding a registry of its directories, keyed by relative path with
 * case-insensitive comparison and seeded with RootDirectory under the empty key.
 */
using System;
using System.Collections.Generic;

namespace Dalledor.AppServices
{
    public class ApplicationProfileRoot : IApplicationProfileRoot
    {
        private readonly Dictionary<string, IApplicationProfileDirectory> _directories;

        public ApplicationProfileRoot(string fullPath, ApplicationProfileRootUsage usage)
        {
            Verify.Argument.IsNotNull(fullPath, nameof(fullPath));

            FullPath = fullPath;
            Usage = usage;
            RootDirectory = new ApplicationProfileDirectory(this, string.Empty, ApplicationProfileDirectoryUsage.Root);
            _directories = new Dictionary<string, IApplicationProfileDirectory>(StringComparer.OrdinalIgnoreCase)
            {
                [string.Empty] = RootDirectory
            };
        }

        public string FullPath { get; }

        public ApplicationProfileRootUsage Usage { get; }

        public IApplicationProfileDirectory RootDirectory { get; }

        /// <summary>
        /// The sequence includes RootDirectory; the report part filters it out by its Root usage.
        /// </summary>
        public IEnumerable<IApplicationProfileDirectory> Directories => _directories.Values;

        /// <summary>
        /// Relative paths must be non-blank, and usage cannot be Root, which stays reserved for
        /// RootDirectory. Dictionary.Add throws on a duplicate key, and keys ignore case, so
        /// registering Logs after logs fails.
        /// </summary>
        public IApplicationProfileDirectory RegisterDirectory(string relativePath, ApplicationProfileDirectoryUsage usage)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(relativePath, nameof(relativePath));
            Verify.Argument.IsNotEqualTo(ApplicationProfileDirectoryUsage.Root, usage, nameof(usage));

            var directory = new ApplicationProfileDirectory(this, relativePath, usage);
            _directories.Add(relativePath, directory);
            return directory;
        }

        public override string ToString()
        {
            return FullPath;
        }
    }
}

/*
 * A directory inside an application profile root, whose full path is fixed at construction from
 * the root's path and a relative path. An empty relative path means the root itself. GetFilePath
 * builds paths for files directly inside the directory. EnsureExists creates the directory on
 * demand; on Windows, under a local-machine root, it also gives the new directory an access list
 * granting every user full control.
 */
using System;
using System.IO;
using System.Runtime.Versioning;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Dalledor.AppServices
{
    public class ApplicationProfileDirectory : IApplicationProfileDirectory
    {
        public ApplicationProfileDirectory(IApplicationProfileRoot root, string relativePath, ApplicationProfileDirectoryUsage usage)
        {
            Verify.Argument.IsNotNull(root, nameof(root));
            Verify.Argument.IsNotNull(relativePath, nameof(relativePath));

            Root = root;
            RelativePath = relativePath;
            Usage = usage;
            // Path.Combine is skipped for an empty relative path, so FullPath equals the root path
            // exactly; a relative path of Logs gives the root path plus a Logs segment.
            FullPath = string.IsNullOrEmpty(relativePath) ? root.FullPath : Path.Combine(root.FullPath, relativePath);
        }

        [NotNull]
        public IApplicationProfileRoot Root { get; }

        [NotNull]
        public string FullPath { get; }

        [NotNull]
        public string RelativePath { get; }

        public ApplicationProfileDirectoryUsage Usage { get; }

        public bool Exists => Directory.Exists(FullPath);

        /// <summary>
        /// Names containing characters from Path.GetInvalidFileNameChars are rejected, which
        /// includes the directory separator, so the name cannot point into a subfolder.
        /// </summary>
        public string GetFilePath(string fileName)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(fileName, nameof(fileName));
            Verify.Argument.IsFalse(
                fileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0,
                nameof(fileName),
                "File name contains invalid characters.");

            return Path.Combine(FullPath, fileName);
        }

        /// <summary>
        /// Grants the world SID full control, inherited by child directories and files, so any
        /// account on the machine can use the shared profile folder.
        /// </summary>
        [SupportedOSPlatform("windows")]
        private static DirectorySecurity CreateDirectorySecurity()
        {
            var security = new DirectorySecurity();
            var everyoneAccessRule = new FileSystemAccessRule(
                new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                FileSystemRights.FullControl,
                InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                PropagationFlags.None,
                AccessControlType.Allow);
            security.AddAccessRule(everyoneAccessRule);
            return security;
        }

        /// <summary>
        /// Returns Existed without touching the file system when the directory is present, so the
        /// access list is applied only to a directory created here and never to one that already
        /// exists.
        /// </summary>
        public EnsureExistsResult EnsureExists()
        {
            if (Exists)
            {
                return EnsureExistsResult.Existed;
            }

            if (Environment.OSVersion.Platform == PlatformID.Win32NT && Root.Usage == ApplicationProfileRootUsage.LocalMachine)
            {
                Directory.CreateDirectory(FullPath, CreateDirectorySecurity());
                return EnsureExistsResult.Created;
            }

            Directory.CreateDirectory(FullPath);
            return EnsureExistsResult.Created;
        }

        public override string ToString()
        {
            return FullPath;
        }
    }
}

/*
 * Builds the three profile roots of one application at construction, each placed under a
 * company-then-application subfolder of a per-usage system special folder. Roots enumerates them
 * in a fixed order, and GetRoot picks one by usage. Both return the same three instances, so a
 * directory registered on a root is visible to every caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Versioning;

namespace Dalledor.AppServices
{
    public class ApplicationProfileService : IApplicationProfileService
    {
        public ApplicationProfileService(string companyName, string applicationName)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(companyName, nameof(companyName));
            Verify.Argument.IsNeitherNullNorWhitespace(applicationName, nameof(applicationName));

            CompanyName = companyName;
            ApplicationName = applicationName;

            // Company Co and application App become Co\App on Windows.
            var companyApplicationPath = Path.Combine(companyName, applicationName);

            LocalUser = CreateRoot(ApplicationProfileRootUsage.LocalUser, companyApplicationPath);
            RoamingUser = CreateRoot(ApplicationProfileRootUsage.RoamingUser, companyApplicationPath);
            LocalMachine = CreateRoot(ApplicationProfileRootUsage.LocalMachine, companyApplicationPath);
        }

        /// <summary>
        /// Machine-wide data goes under CommonApplicationData, shared by all accounts, while the
        /// two per-user roots use the current user's local and roaming application-data folders; an
        /// undefined enum value throws ArgumentException.
        /// </summary>
        private static IApplicationProfileRoot CreateRoot(ApplicationProfileRootUsage usage, string relativePart)
        {
            Environment.SpecialFolder root;

            switch (usage)
            {
                case ApplicationProfileRootUsage.LocalMachine:
                {
                    root = Environment.SpecialFolder.CommonApplicationData;
                    break;
                }
                case ApplicationProfileRootUsage.LocalUser:
                {
                    root = Environment.SpecialFolder.LocalApplicationData;
                    break;
                }
                case ApplicationProfileRootUsage.RoamingUser:
                {
                    root = Environment.SpecialFolder.ApplicationData;
                    break;
                }
                default:
                {
                    throw new ArgumentException("Invalid profile root usage.", nameof(usage));
                }
            }

            // Environment.GetFolderPath returns an empty string when the special folder is
            // unavailable on the platform, and the root path is then just the relative part.
            return new ApplicationProfileRoot(Path.Combine(Environment.GetFolderPath(root), relativePart), usage);
        }

        [NotNull]
        public string CompanyName { get; }

        [NotNull]
        public string ApplicationName { get; }

        [NotNull]
        public IApplicationProfileRoot LocalUser { get; }

        [NotNull]
        public IApplicationProfileRoot RoamingUser { get; }

        [NotNull]
        public IApplicationProfileRoot LocalMachine { get; }

        /// <summary>
        /// An iterator: each enumeration yields the same three instances in the order LocalUser,
        /// RoamingUser, LocalMachine, which sets the order of roots in reports.
        /// </summary>
        [NotNull]
        public IEnumerable<IApplicationProfileRoot> Roots
        {
            get
            {
                yield return LocalUser;
                yield return RoamingUser;
                yield return LocalMachine;
            }
        }

        public IApplicationProfileRoot GetRoot(ApplicationProfileRootUsage usage)
        {
            IApplicationProfileRoot root;

            switch (usage)
            {
                case ApplicationProfileRootUsage.LocalMachine:
                    root = LocalMachine;
                    break;
                case ApplicationProfileRootUsage.LocalUser:
                    root = LocalUser;
                    break;
                case ApplicationProfileRootUsage.RoamingUser:
                    root = RoamingUser;
                    break;
                default:
                    throw new ArgumentException("Invalid profile root usage.", nameof(usage));
            }

            return root;
        }
    }
}

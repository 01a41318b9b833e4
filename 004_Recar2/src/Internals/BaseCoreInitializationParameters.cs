/*
 * Holds the caller's startup options and converts them into kernel parameters. SaveTo resolves the
 * config file path and the log directory, falling back to per-user profile directories when they
 * are not set.
 */
using System.IO;
using System.Linq;
using Dalledor.AppServices;
using Dalledor.Diagnostics;
using Dalledor.Framework;
using Recar2.Core;
using Recar2.Protection;

namespace Recar2.Internals
{
    public class BaseCoreInitializationParameters
    {
        public string LogDirectory { get; set; }
        public string ConfigFilename { get; set; }
        public string LicenseFileLocation { get; set; }
        public bool Advanced { get; set; }
        public bool ConvertPlateToCapsLatin { get; set; }

        internal string ActiualConfigFilename { get; private set; }
        /// <summary>
        /// Both of these flags default to true.
        /// </summary>
        internal bool AutoSaveConfiguration { get; set; } = true;

        public bool UseIntegratedLogSubsystem { get; set; } = true;

        public TrialDelegate TrialDelegate { get; set; }

        /// <summary>
        /// The internal constructor stops code outside the assembly from creating instances
        /// directly.
        /// </summary>
        internal BaseCoreInitializationParameters()
        {
        }

        internal virtual void SaveTo(KernelInitializationParameters parameters)
        {
            IApplicationProfileRoot profile = new ApplicationProfileService("Dalledor", "Recar2.Core")
                .GetRoot(ApplicationProfileRootUsage.User);

            profile.RegisterDirectory("configs", ApplicationProfileDirectoryUsage.Configuration);
            profile.RegisterDirectory("logs", ApplicationProfileDirectoryUsage.Logs);

            ActiualConfigFilename = ConfigFilename;

            // An empty or whitespace name becomes "recar2.cfg" inside the profile's configs
            // directory, and that directory is created if it does not exist.
            if (string.IsNullOrWhiteSpace(ActiualConfigFilename))
            {
                var directory = profile.Directories.First(d => d.Usage == ApplicationProfileDirectoryUsage.Configuration);
                directory.EnsureExists();

                ActiualConfigFilename = Path.Combine(directory.FullPath, "recar2.cfg");
            }

            // A relative name, such as "my.cfg", is resolved with
            // FileNameGenerator.FromAssemblyLocation, while a rooted path is kept as it is.
            if (!Path.IsPathRooted(ActiualConfigFilename))
                ActiualConfigFilename = FileNameGenerator.FromAssemblyLocation(ActiualConfigFilename);


            parameters.ProgramKind = ProgramKind.SDK;
            parameters.LicenseFileLocation = LicenseFileLocation;

            parameters.LogDirectory = LogDirectory;

            // An empty log directory falls back to the profile's logs directory, which is created
            // if needed.
            if (string.IsNullOrWhiteSpace(parameters.LogDirectory))
            {
                var directory = profile.Directories.First(d => d.Usage == ApplicationProfileDirectoryUsage.Logs);
                directory.EnsureExists();

                parameters.LogDirectory = directory.FullPath;
            }

            parameters.UseIntegratedLogSubsystem = UseIntegratedLogSubsystem;
            // Cyrillic denormalization is the inverse of ConvertPlateToCapsLatin: it is on unless
            // Latin conversion is requested.
            parameters.DenormalizeToCyrillic = !ConvertPlateToCapsLatin;
        }
    }
}

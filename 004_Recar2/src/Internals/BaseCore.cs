/*
 * Wraps a recognition kernel and a protection service in one disposable facade that owns both. The
 * constructor first checks for a 64-bit process and the C++ runtime, then turns the initialization
 * parameters into kernel parameters, builds the protection service, passes it into those
 * parameters, and only then creates the kernel, Settings and LicenseInfo. If any of these steps
 * fails, whatever was already created is disposed and the exception is rethrown. Callers then use
 * Initialize, the channel accessors and the setup forms. SaveSettings and LoadSettings store the
 * kernel configuration as a "Kernel" child object in an XML file whose path is fixed during
 * construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using Dalledor;
using Dalledor.AppServices;
using Dalledor.AppUtility;
using Dalledor.AppUtility.Software;
using Dalledor.Diagnostics;
using Dalledor.Diagnostics.Logs;
using Dalledor.Storage;
using Dalledor.Framework;
using Dalledor.IPL;
using Dalledor.Reflection;
using Recar2.Core;
using Recar2.Core.UI;

namespace Recar2.Internals
{
    public abstract class BaseCore: IDisposable
    {
        private static readonly ILog Log = LogManager.GetLog(typeof(BaseCore));

        internal readonly Core.Kernel _kernel;
        private readonly BaseCoreInitializationParameters _initializationParameters;
        private readonly Protection.ProtectionService _protectionService;

        /// <summary>
        /// Each read builds a new AssemblyInfo from the executing assembly, and nothing is cached.
        /// </summary>
        public string Version
        {
            get { return new AssemblyInfo(System.Reflection.Assembly.GetExecutingAssembly()).GetApplicationVersion(); }
        }

        public string FullVersion
        {
            get { return new AssemblyInfo(System.Reflection.Assembly.GetExecutingAssembly()).GetApplicationFullVersion(); }
        }

        public Settings Settings { get; }

        public LicenseInfo LicenseInfo { get; set; }

        protected virtual BaseCoreInitializationParameters InitializationParameters
        {
            get { return _initializationParameters; }
        }

        /// <summary>
        /// These three protection values are read from the protection service on every access, not
        /// copied at construction.
        /// </summary>
        protected int ImageProcessMinDuration
        {
            get { return _protectionService.ImageProcessMinDuration; }
        }

        protected TimeSpan TimeInterval
        {
            get { return _protectionService.TimeInterval; }
        }

        protected int ImageCountLimit
        {
            get { return _protectionService.ImageCountLimit; }
        }

        internal BaseCore(BaseCoreInitializationParameters initializationParameters)
        {
            // The argument check runs before the try block, so a null argument needs no cleanup.
            Verify.Argument.IsNotNull(initializationParameters, nameof(initializationParameters));

            try
            {
                CheckPlatform();
                CheckVCRedist();

                _initializationParameters = initializationParameters;
                var kernelInitializationParameters = new Core.KernelInitializationParameters();
                // SaveTo also sets ActiualConfigFilename. SaveSettings and LoadSettings read that
                // value, so it must be set here before any settings file is touched.
                _initializationParameters.SaveTo(kernelInitializationParameters);

                _protectionService = new Protection.ProtectionService(new Protection.ProtectionServiceParameters
                {
                    ProgramKind = kernelInitializationParameters.ProgramKind,
                    AllowRemoteDongles = false,
                    ProtectionActivateController = CreateProtectionActivateController(initializationParameters),
                    LicenseFileLocation = _initializationParameters.LicenseFileLocation
                });

                // The protection service must exist before the kernel, because the kernel gets it
                // through these parameters.
                kernelInitializationParameters.ProtectionService = _protectionService;

                // When no version assembly is given, the kernel's own assembly is used.
                var versionInfo = new AssemblyInfo(kernelInitializationParameters.VersionAssembly ??
                    typeof(Core.Kernel).Assembly);

                _kernel = new Core.Kernel(kernelInitializationParameters, Core.UI.LogSubsystem.Initialize(versionInfo,
                    kernelInitializationParameters.LogDirectory));

                _kernel.AdvancedMode = _initializationParameters.Advanced;

                Settings = new Settings(_kernel);

                // Speed is Slow only when an FPS limit is enabled and is below 10. For example, an
                // enabled limit of 5 gives Slow, an enabled limit of 25 gives Fast, and a disabled
                // limit gives Fast whatever its value.
                LicenseInfo = new LicenseInfo(
                    _kernel.Owner,
                    _kernel.LicenseConstraints.VideoProcessChannelMaxCount,
                    _kernel.LicenseConstraints.VideoViewChannelMaxCount,
                    _kernel.LicenseConstraints.ImageProcessChannelMaxCount,
                    _kernel.LicenseConstraints.IsFpsLimitEnabled && _kernel.LicenseConstraints.FpsLimit < 10
                        ? ChannelSpeed.Slow
                        : ChannelSpeed.Fast);

                Log.Info($"License: {LicenseInfo}.");

                LogVersion();
            }
            catch
            {
                // A field is still null if the failure happened before it was created, so only the
                // objects that exist are disposed; the bare throw keeps the original exception.
                if (_kernel != null)
                    _kernel.Dispose();

                if (_protectionService != null)
                    _protectionService.Dispose();

                throw;
            }
        }

        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            // Once disposal has completed, later calls do nothing.
            if (!IsDisposed)
            {
                // The derived-class hook runs first, while the kernel and protection service are
                // still usable.
                Disposing();

                _kernel.Dispose();
                _protectionService.Dispose();

                IsDisposed = true;
            }
        }

        public IEnumerable<Core.IVideoChannel> Channels
        {
            get { return _kernel.VideoChannels; }
        }

        public int ChannelCount
        {
            // Counts by enumerating the kernel's channels again on every call.
            get { return Channels.Count(); }
        }

        public Core.IVideoChannel GetChannel(int channelNum)
        {
            return _kernel.GetChannel(channelNum);
        }

        public bool ChannelExists(int channelNum)
        {
            return _kernel.ChannelExists(channelNum);
        }

        public virtual void Initialize()
        {
            _kernel.Initialize();

            // Channels are registered during kernel initialization; an empty set is reported as a
            // missing or damaged license file.
            if (!_kernel.VideoChannels.Any())
            {
                throw new InvalidOperationException("Не зарегистрировано ни одного канала. Возможно отсутствует или " +
                                                    "поврежден файл лицензии.");
            }
        }

        public void SaveSettings()
        {
            var filename = FileNameGenerator.FromAssemblyLocation(_initializationParameters.ActiualConfigFilename);
            var directory = Path.GetDirectoryName(filename);

            try
            {
                // A failure to create the directory is only logged, and the write below is still
                // attempted.
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
            }
            catch (Exception error) when (!error.IsCritical())
            {
                Log.Error($"Configuration: failed to create directory '{directory}' for file '{filename}'.", error);
            }

            // Settings are written to a side file first, so the real file is never left half
            // written. For "recar2.cfg" this is "recar2.cfg.temp".
            var temp = filename + ".temp";

            try
            {
                // The method group refers to the internal SaveSettings(IObjectStorageWriter)
                // overload below.
                XmlDataFormat.SerializeTo(temp, SaveSettings);

                if (File.Exists(filename))
                {
                    var backup = filename + ".bak";
                    // The old file is kept as a backup, for example "recar2.cfg.bak", while the
                    // temporary file takes its place.
                    File.Replace(temp, filename, backup);
                }
                else
                {
                    File.Move(temp, filename);
                }
            }
            finally
            {
                try
                {
                    // Removes a temporary file left behind after a failed write or move; errors
                    // here are logged and not thrown.
                    if (File.Exists(temp))
                        File.Delete(temp);
                }
                catch (Exception error) when (!error.IsCritical())
                {
                    Log.Error($"Configuration: failed to remove temporary file '{temp}'.", error);
                }
            }
        }

        public bool LoadSettings()
        {
            var filename = FileNameGenerator.FromAssemblyLocation(_initializationParameters.ActiualConfigFilename);

            // When the file is missing, the method returns false without changing any
            // configuration.
            if (File.Exists(filename))
            {
                // The method group refers to the internal LoadSettings(IObjectStorageReader)
                // overload.
                XmlDataFormat.DeserializeFrom(filename, LoadSettings);
                return true;
            }

            return false;
        }

        public DialogResult ShowAlgSetupForm(IWin32Window owner, int channelNum = 0)
        {
            return GetChannel(channelNum).ShowAlgsSetupForm(owner);
        }

        public void SetupTransformation(IWin32Window owner, Core.IVideoChannel channel)
        {
            Verify.Argument.IsNotNull(channel, nameof(channel));

            var context = channel.CreateDefaultImageTransformSetupContext();

            // A null context means there is nothing to set up, and no dialog is shown.
            if (context != null)
                channel.SetupTransformation(context, owner);
        }

        /// <summary>
        /// Override point for derived classes; it runs at the start of Dispose.
        /// </summary>
        protected virtual void Disposing() { }

        private static void CheckPlatform()
        {
            // Pointers are 8 bytes only in a 64-bit process.
            if (IntPtr.Size != 8)
                throw new ApplicationException($"Core x64 running in x86 process.");
        }

        private static void CheckVCRedist()
        {
            if (!VCRedistChecker.IsInstalled(PlatformToolset.V140))
                throw new ApplicationException($"Visual C++ Redistributable for Visual Studio 2015 not installed.");
        }

        private static void LogVersion()
        {
            var versionInfo = new AssemblyInfo(System.Reflection.Assembly.GetExecutingAssembly());
            Log.Info($"Core (SDK) version: {versionInfo.GetApplicationFullVersion()}, '{versionInfo.CommitDate}'.");
            Log.Info("Core assemblies location: " +
                     FileNameGenerator.FromAssemblyLocation(versionInfo.Assembly, string.Empty, string.Empty) + ".");

            var kernelVersionInfo = new AssemblyInfo(System.Reflection.Assembly.GetAssembly(typeof(Core.Kernel)));
            Log.Info("Based on Recar2.Kernel version: " + kernelVersionInfo.GetApplicationFullVersion() + ".");
        }

        private static ProtectionActivateController CreateProtectionActivateController(BaseCoreInitializationParameters initializationParameters)
        {
            ProtectionActivateController protectionActivateController = null;

            // Without a TrialDelegate, null is passed as the protection service's activate
            // controller.
            if (initializationParameters?.TrialDelegate != null)
                protectionActivateController = new ProtectionActivateController(initializationParameters.TrialDelegate);

            return protectionActivateController;
        }

        internal void SaveSettings(IObjectStorageWriter writer)
        {
            Verify.Argument.IsNotNull(writer, nameof(writer));

            // The kernel configuration goes under a child named "Kernel", the same name
            // LoadSettings looks for.
            var objectStorage = writer.BeginChildObject("Kernel");
            _kernel.SaveConfiguration(objectStorage);
            writer.EndChildObject(objectStorage);
        }

        internal void LoadSettings(IObjectStorageReader reader)
        {
            Verify.Argument.IsNotNull(reader, nameof(reader));

            var objectStorage = reader.TryGetChildStorage("Kernel");

            // If there is no "Kernel" child, nothing is loaded and the settings are not registered
            // again.
            if (objectStorage != null)
            {
                _kernel.LoadConfiguration(objectStorage);
                // Settings are registered again only after the kernel configuration has been
                // loaded.
                Settings.RegisterSettings();
            }
        }
    }
}

/*
 * Tests that parameters kept in a root configuration file survive a save and a fresh open, and
 * that a broken file falls back to the defaults. Each test builds its objects through Open under
 * its own temp folder. Open wires a profile root, a configs directory, one serializable section
 * named Core and a file app.cfg into an ApplicationConfiguration. Load and Save return results
 * indexed here under the key root, and Dispose deletes the folder with everything in it.
 */
using System;
using System.IO;
using Dalledor.AppServices;
using Xunit;

namespace Recar2.Tests.DalledorCore
{
    // Job: application configuration at start, kept in an XML file of the profile's configuration
    // directory (RootApplicationConfigurationFile, SerializableConfiguration, ParametersSerializerBuilder).
    public class ApplicationConfigurationTests : IDisposable
    {
        public sealed class CoreParameters
        {
            public static CoreParameters Defaults { get; } = new CoreParameters(10, "default");

            public CoreParameters(int threshold, string channelName)
            {
                Threshold = threshold;
                ChannelName = channelName;
            }

            public int Threshold { get; }

            public string ChannelName { get; }
        }

        /// <summary>
        /// A fresh GUID per test instance keeps separate or repeated runs from reading each other's
        /// app.cfg.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "h040-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(_root))
                Directory.Delete(_root, true);
        }

        /// <summary>
        /// Returns the section with the configuration because the tests set and read parameters
        /// through it; calling Open twice on one folder stands for two starts of the program.
        /// </summary>
        private (IApplicationConfiguration, SerializableConfiguration<CoreParameters>) Open()
        {
            var profile = new ApplicationProfileRoot(_root, ApplicationProfileRootUsage.LocalUser);
            var directory = profile.RegisterDirectory("configs", ApplicationProfileDirectoryUsage.Configuration);
            var core = SerializableConfiguration.Create<CoreParameters>(
                "Core", ParametersSerializerBuilder.BuildFor<CoreParameters>(), CoreParameters.Defaults);
            var file = new RootApplicationConfigurationFile(directory, "app.cfg", new ISerializableConfiguration[] { core });
            return (new ApplicationConfiguration(new[] { file }), core);
        }

        [Fact]
        public void SavedParametersAreLoadedAtTheNextStart()
        {
            var (configuration, core) = Open();
            // No file exists yet, so the first load reports LoadedDefaults and the section holds
            // the very Defaults instance.
            Assert.Equal(ConfigurationFileLoadResult.LoadedDefaults, configuration.Load()["root"]);
            Assert.Same(CoreParameters.Defaults, core.Parameters);

            core.Parameters = new CoreParameters(42, "gate 2");
            Assert.Equal(ConfigurationFileSaveResult.Saved, configuration.Save()["root"]);
            // The path shows the file is written inside the registered configs subdirectory of the
            // profile root.
            Assert.True(File.Exists(Path.Combine(_root, "configs", "app.cfg")));

            var (next, nextCore) = Open();
            Assert.Equal(ConfigurationFileLoadResult.Loaded, next.Load()["root"]);
            Assert.Equal(42, nextCore.Parameters.Threshold);
            Assert.Equal("gate 2", nextCore.Parameters.ChannelName);
        }

        [Fact]
        public void AnUnreadableFileLoadsTheDefaults()
        {
            Directory.CreateDirectory(Path.Combine(_root, "configs"));
            // The XML is cut off inside an element, so it cannot be parsed; the load still reports
            // LoadedDefaults with Threshold 10 instead of throwing.
            File.WriteAllText(Path.Combine(_root, "configs", "app.cfg"), "<Configuration><Core");

            var (configuration, core) = Open();
            Assert.Equal(ConfigurationFileLoadResult.LoadedDefaults, configuration.Load()["root"]);
            Assert.Equal(10, core.Parameters.Threshold);
        }
    }
}

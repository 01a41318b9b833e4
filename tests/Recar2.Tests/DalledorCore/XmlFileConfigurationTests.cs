/*
 * Tests the XML-backed Configuration. Values round-trip through a file, and the Modified flag
 * tracks only real changes. An IPv6 endpoint and a list survive a reload, and a stream-backed
 * document that gets shorter is still read back. Each test uses its own temp file, which Dispose
 * deletes, and a new Configuration over the same file or stream stands for a later run.
 */
using System;
using System.IO;
using System.Net;
using Dalledor.Systems.Config;
using Xunit;

namespace Recar2.Tests.DalledorCore
{
    // Job: XML configuration files through Dalledor.Systems.Config (Configuration over XMLFileStorage).
    public class XmlFileConfigurationTests : IDisposable
    {
        private readonly string _file = Path.Combine(Path.GetTempPath(), "h040-" + Guid.NewGuid().ToString("N") + ".cfg");

        public void Dispose()
        {
            if (File.Exists(_file))
                File.Delete(_file);
        }

        [Fact]
        public void AValueSetIsSavedToTheFileAndReadBack()
        {
            var configuration = new Configuration(new XMLFileStorage(_file));
            configuration.SetValue("Video", "Fps", 25);
            configuration.SetValue("Video", "Name", "entry");

            Assert.True(File.Exists(_file));
            // With the one-argument constructor the file already exists after SetValue and
            // Modified is false, so changes are written without a separate save call.
            Assert.False(configuration.Modified);

            var reloaded = new Configuration(new XMLFileStorage(_file));
            Assert.Equal(25, reloaded.GetValue("Video", "Fps", 0));
            Assert.Equal("entry", reloaded.GetValue("Video", "Name", ""));
            // A key that was never stored yields the supplied default, here 7.
            Assert.Equal(7, reloaded.GetValue("Video", "Missing", 7));
        }

        [Fact]
        public void SettingTheSameValueAgainDoesNotMarkTheConfigurationModified()
        {
            // With these constructor flags a change stays pending, with Modified true, until
            // ForceSave writes it.
            var configuration = new Configuration(new XMLFileStorage(_file), false, true);
            configuration.SetValue("Video", "Fps", 25);
            Assert.True(configuration.Modified);
            configuration.ForceSave();
            Assert.False(configuration.Modified);

            // Setting the value already stored is not counted as a change; only 30 marks the
            // configuration modified.
            configuration.SetValue("Video", "Fps", 25);
            Assert.False(configuration.Modified);

            configuration.SetValue("Video", "Fps", 30);
            Assert.True(configuration.Modified);
        }

        [Fact]
        public void AnIPv6EndpointIsReadBack()
        {
            var endpoint = new IPEndPoint(IPAddress.IPv6Loopback, 8080);
            // The IPv6 loopback address holds colons like the port separator, yet it must come
            // back equal, with port 8080.
            new Configuration(new XMLFileStorage(_file)).SetValue("Net", "Camera", endpoint);

            var reloaded = new Configuration(new XMLFileStorage(_file));
            Assert.Equal(endpoint, reloaded.GetValue<IPEndPoint>("Net", "Camera"));
        }

        [Fact]
        public void AShorterDocumentSavedToAStreamIsReadBack()
        {
            using (var stream = new MemoryStream())
            {
                var configuration = new Configuration(new XMLFileStorage(stream));
                configuration.SetValue("Video", "Fps", 25);
                configuration.SetValue("Video", "Name", "a long name of the entry camera");
                // Removing the long Name makes the saved document shorter than what the same
                // stream held before; the reload must still read Fps 25 from it.
                configuration.RemoveParameter("Video", "Name");

                var reloaded = new Configuration(new XMLFileStorage(stream));
                Assert.Equal(25, reloaded.GetValue("Video", "Fps", 0));
            }
        }

        [Fact]
        public void AStoredListShorterThanTheDefaultListIsReadBack()
        {
#pragma warning disable CS0618 // ConfigValueList is obsolete, yet still stored and read through LoadState
            new Configuration(new XMLFileStorage(_file)).SetValue("Video", "Channels", new ConfigValueList<int>(new[] { 4 }));

            var reloaded = new Configuration(new XMLFileStorage(_file));
            // The stored one-element list replaces the three-element default whole rather than
            // being merged into it.
            var channels = reloaded.GetValue("Video", "Channels", new ConfigValueList<int>(new[] { 1, 2, 3 }));
#pragma warning restore CS0618
            Assert.Equal(new[] { 4 }, channels.List);
        }
    }
}

/*
 * Builds RTSP-enabled source parameters and binds a setup control to them. It changes only the URL
 * through the control, then checks that Apply writes back the new URL and keeps the timeout,
 * transport flags and minimum UDP port.
 */
using System;
using Dalledor.AppServices;
using Dalledor.Video.FFmpeg;
using Dalledor.Video.FFmpeg.WinForms;
using Xunit;

namespace Recar2.Tests.DalledorFFmpeg
{
    /// <summary>
    /// The setup control of the FFmpeg image source: it shows the source's parameters and applies
    /// what it shows back to the source.
    /// </summary>
    public sealed class SetupControlTests
    {
        [Fact]
        public void AppliesTheParametersItShows()
        {
            var parameters = new FFmpegImageSourceParameters("rtsp://127.0.0.1:8554/cam", TimeSpan.FromSeconds(7), true, false,
                rtsp: new RTSPParameters(RTSPTransport.TCP | RTSPTransport.UDP, true, 5000, 6000, TimeSpan.FromSeconds(3), null));
            var source = new ParametersSource<FFmpegImageSourceParameters>(parameters);

            using var control = new FFmpegImageSourceSetupControl(source);
            // Loads the source's current parameters into the control's fields before they are
            // read.
            control.UpdateControl();

            Assert.Equal("rtsp://127.0.0.1:8554/cam", control.StreamUrl);
            // With both TCP and UDP allowed in the flags, the control reports TCP as preferred.
            Assert.True(control.PreferTCPProtocol);

            control.StreamUrl = "rtsp://127.0.0.1:8554/other";
            Assert.True(control.Apply());

            var applied = source.Parameters;
            Assert.Equal("rtsp://127.0.0.1:8554/other", applied.StreamUrl);
            Assert.Equal(TimeSpan.FromSeconds(7), applied.OpenTimeout);
            Assert.Equal(RTSPTransport.TCP | RTSPTransport.UDP, applied.RTSP.Transport);
            Assert.Equal((ushort)5000, applied.RTSP.MinimumUDPPort);
        }
    }
}

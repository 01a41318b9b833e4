using System;
using Dalledor.OpenVINO;
using Dalledor.OpenVINO.Native;
using Xunit;

namespace Recar2.Tests.DalledorOpenVINO
{
	using Core = global::Dalledor.OpenVINO.Core;

	// The OpenVINO library here is the stand-in of stubs/openvino (runtimes/win-x64/native/ beside
	// Recar2.Parts.dll): the engine starts, reports no device and reads no network.
	public class CoreTests
	{
		[Fact]
		public unsafe void CoreStartsOnTheEngineFindsNoDeviceAndReadsNoNetwork()
		{
			// An unbound entry point is a null address, and calling it kills mono with the test host.
			Assert.NotEqual(IntPtr.Zero, (IntPtr)inference_engine_c_api.ie_core_create);

			// As OpenVinoModel.Initialize calls it: the engine, then the network from memory.
			using (var core = new Core())
			{
				Assert.Empty(core.AvailableDevices);
				var error = Assert.Throws<OpenVINOException>(() => { core.ReadNetwork(new byte[] { 1 }, new byte[] { 2 }); });
				Assert.Contains("NETWORK_NOT_READ", error.Message);
			}
		}
	}
}

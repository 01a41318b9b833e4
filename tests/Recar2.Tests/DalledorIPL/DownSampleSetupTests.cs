/*
 * Checks that calling the down-sample setup panel's SetDefaults and then Apply writes the default
 * smoothing settings (smoothing off, coefficient 3) into the algorithm's configuration.
 */
using Dalledor.IPL;
using Xunit;

namespace Recar2.Tests.DalledorIPL
{
	public class DownSampleSetupTests
	{
		[Fact]
		public void DefaultsReachTheAlgorithmOnApply()
		{
			var alg = new VideoDownSampleAlg();
			alg.Configuration.IsNeedSmoothing = true;
			alg.Configuration.SmoothCoef = 10;
			using var panel = new SetupDownSampleVideoAlg(alg);

			panel.SetDefaults();
			panel.Apply();

			Assert.False(alg.Configuration.IsNeedSmoothing);
			Assert.Equal(3, alg.Configuration.SmoothCoef);
		}
	}
}

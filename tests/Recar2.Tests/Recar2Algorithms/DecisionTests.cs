using Recar2.Algorithms;
using Recar2.Algorithms.Preprocessing;
using Xunit;

namespace Recar2.Tests.Recar2Algorithms
{
	// Job: a decision whose plate is rewritten (005's denormalizing enumerator hands the channel
	// ChangePlate's result in place of the decision the algorithm made).
	public class DecisionTests
	{
		[Fact]
		public void ChangingThePlateKeepsTheSpeedAndTheBlocking()
		{
			var interim = new InterimDecision(null)
			{
				Plate = "A123BC77",
				Frame = new FrameInfo(),
				Frames = new FrameData[0],
				NumbersByStencil = new NumbersByStencil(Recar2.Algorithms.PlateStencil.Undefined, 0),
				Speed = 42f
			};
			var decision = new Decision(interim, null) { IsBlocked = true, BlockedReason = "stop list" };

			var changed = decision.ChangePlate(new Plate("А123ВС77", decision.Plate.Stencil, null));

			Assert.Equal("А123ВС77", changed.Plate.Number);
			Assert.Equal(42f, changed.Speed);
			Assert.True(changed.IsBlocked);
			Assert.Equal("stop list", changed.BlockedReason);
		}
	}
}

/*
 * Two tests cover Decision and PlateImprover. ChangePlate must carry the interim decision's speed
 * and the blocking fields over to the decision it returns. PlateImprover.Improve is called on
 * variants from two one-symbol stencils and must be able to take a symbol from the other stencil
 * without altering that Symbol's stored Confidence.
 */
using System;
using Dalledor.Primitives;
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
			// The interim decision supplies the plate and the speed that ChangePlate must keep.
			var interim = new InterimDecision(null)
			{
				Plate = "A123BC77",
				Frame = new FrameInfo(),
				Frames = new FrameData[0],
				NumbersByStencil = new NumbersByStencil(Recar2.Algorithms.PlateStencil.Undefined, 0),
				Speed = 42f
			};
			// The blocking fields are set on the Decision itself, not on the interim one.
			var decision = new Decision(interim, null) { IsBlocked = true, BlockedReason = "stop list" };

			// The new number keeps the old plate's stencil, so only the number changes.
			var changed = decision.ChangePlate(new Plate("А123ВС77", decision.Plate.Stencil, null));

			Assert.Equal("А123ВС77", changed.Plate.Number);
			Assert.Equal(42f, changed.Speed);
			Assert.True(changed.IsBlocked);
			Assert.Equal("stop list", changed.BlockedReason);
		}

		// Job: DecisionAlg improving the best plate from the variants of every stencil, weighting
		// symbols of other stencils by the coefficient.
		[Fact]
		public void ImprovingThePlateLeavesTheStoredSymbolsConfidence()
		{
			// Builds one stencil with a single symbol from the A/B alphabet and one recognized
			// variant holding the given symbol, with estimate 0.5.
			NumbersByStencil Numbers(string id, Symbol symbol)
			{
				var group = new Algorithms.AlphabetGroup(new[] { "A", "B" }, "letters");
				var line = new Algorithms.StencilLine(0, new[] { new Algorithms.StencilSymbol(0, 0, 0, group, false, new RectangleD(0, 0, 1, 1)) });
				var stencil = new Algorithms.PlateStencil(new Algorithms.PlateStencilData(id, "M", null, new[] { new StencilSymbolLayout(StencilPolarity.BlackOnWhite, new[] { line }) }));
				var numbers = new NumbersByStencil(stencil, 0);
				var variant = new SRVariant(stencil, 0, new Rectangle(0, 0, 100, 30), new[] { symbol }, new VariantEstimate(0.5, 1), RecognitionSource.RecogStencilAlg);
				numbers.Append(new TimeStampVariant(new PlateVariant(variant, 640, 480), DateTime.Now), FrameData.Default);
				return numbers;
			}

			// The other stencil's symbol has confidence 0.8, against 0.5 for the best plate's A.
			var other = new Symbol("B", 0, new Rectangle(0, 0, 10, 20), 0.8);
			var best = Numbers("S1", new Symbol("A", 0, new Rectangle(0, 0, 10, 20), 0.5));
			var all = new[] { best, Numbers("S2", other) };

			// The result is discarded; this call is here so that any write-back into the symbols
			// would show up in the later asserts.
			PlateImprover.Improve(best.ComposeNumber(), all, 0.5, 0.5, false);
			var improved = PlateImprover.Improve(best.ComposeNumber(), all, 0.5, 0.7, false);

			// After both calls the symbol still holds 0.8.
			Assert.Equal(0.8, other.Confidence);
			// With the second call's arguments, the B from stencil S2 replaces the A.
			Assert.Equal("B", improved.Plate);
		}
	}
}

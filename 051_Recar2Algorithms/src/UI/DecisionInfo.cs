/*
 * Immutable snapshot of a recognition decision: plate number, stencil id and confidence.
 * FromDecision maps a null decision to null and otherwise reads decision.Plate.
 */
using Dalledor.Framework;
using Dalledor.Primitives;

namespace Recar2.Algorithms.UI
{
	internal sealed class DecisionInfo
	{
		public static DecisionInfo FromDecision( Decision decision )
		{
			return decision == null ? null : new DecisionInfo( decision.Plate.Number, decision.Plate.Stencil, decision.Confidence );
		}

		public DecisionInfo( string plateNumber, string stencilId, double confidence )
		{
			PlateNumber = plateNumber;
			StencilId = stencilId;
			Confidence = confidence;
		}

		public string PlateNumber
		{
			get;
		}

		public string StencilId
		{
			get;
		}

		public double Confidence
		{
			get;
		}
	}
}

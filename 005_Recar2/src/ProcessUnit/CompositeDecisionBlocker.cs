/*
 * Asks a fixed list of decision blockers, in constructor order, whether a decision should be
 * blocked, stopping at the first that says yes and passing on its reason.
 */
using System.Collections.Generic;
using System.Linq;
using Dalledor;
using Dalledor.Verify;
using Recar2.Algorithms;

namespace Recar2.ProcessUnit
{
	internal sealed class CompositeDecisionBlocker : IDecisionBlocker
	{
		public CompositeDecisionBlocker (params IDecisionBlocker[] decisionBlockers)
		{
		    Argument.IsNotNull ( decisionBlockers, nameof (decisionBlockers));
            // Null entries are dropped, so an empty or all-null list gives a blocker that never
            // blocks.
            _decisionBlockers = decisionBlockers.Where ( b => b != null).ToList ();
		}

		public bool ShouldBlock ( Decision decision, out string reason)
		{
		    Argument.IsNotNull ( decision, nameof (decision));
			foreach ( var blocker in _decisionBlockers)
				if ( blocker.ShouldBlock ( decision, out reason))
					return true;
			reason = null;
			return false;
		}

		#region field contract

		private readonly IReadOnlyList <IDecisionBlocker> _decisionBlockers;

		#endregion
	} // CompositeDecisionBlocker
}

/*
 * Blocks a decision that repeats an earlier one on the same video channel, leaving the match to
 * DecisionHelper and giving the matched decision's plate number, time and similarity as the
 * reason.
 */
using Recar2.Algorithms;
using Recar2.Core;
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Verify;

namespace Recar2.ProcessUnit
{
	public sealed class DuplicateDecisionBlocker : IDecisionBlocker
	{
        internal DuplicateDecisionBlocker( IParametersProvider <ProcessUnitParameters> parametersProvider,
            DecisionHelper decisionHelper, IVideoChannel videoChannel )
		{
		    Argument.IsNotNull ( parametersProvider, nameof (parametersProvider));
            Argument.IsNotNull ( decisionHelper, nameof (decisionHelper));
			_parametersProvider = parametersProvider;
		    _decisionHelper = decisionHelper;
		    // The video channel is kept as given and passed unchanged to every duplicate lookup.
		    _videoChannel = videoChannel;
		}

		public bool ShouldBlock ( Decision decision, out string reason)
		{
			Argument.IsNotNull ( decision, nameof (decision));
			var p = _parametersProvider.Parameters;
			// The last argument is true only in Last mode, where blocked decisions count as earlier
			// ones too; in First mode only unblocked decisions do.
			var d = _decisionHelper.GetDecisionBlockedIsDuplicated (_videoChannel, decision,
				p.BlockByPrevDecisionMode == BlockByPrevDecisionMode.Last);
			// A non-null result is the earlier decision found to match; null means no duplicate,
			// so the decision passes.
			if ( d != null)
			{
				// Time is written as hours:minutes:seconds and similarity with two decimals, for
				// example 0.87.
				reason = $"previous decision duplicated ['{d.Plate.Number}', {d.Timestamp:HH:mm:ss}, similarity: {d.Similarity:0.00}]";
				return true;
			}
			reason = null;
			return false;
		}


		private readonly IParametersProvider <ProcessUnitParameters> _parametersProvider;
	    private readonly DecisionHelper _decisionHelper;
	    private readonly IVideoChannel _videoChannel;
	} // DuplicateDecisionBlocker
}

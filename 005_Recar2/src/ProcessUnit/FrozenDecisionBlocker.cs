/*
 * Blocks a decision whose plate sits in the same place as the previous decision on the same video
 * channel, but only when that check is switched on in the process unit parameters.
 */
using Recar2.Algorithms;
using Recar2.Core;
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Verify;

namespace Recar2.ProcessUnit
{
	public sealed class FrozenDecisionBlocker : IDecisionBlocker
	{
        internal FrozenDecisionBlocker( IParametersProvider <ProcessUnitParameters> parametersProvider,
            DecisionHelper decisionHelper, IVideoChannel videoChannel )
		{
		    Argument.IsNotNull ( parametersProvider, nameof (parametersProvider));
            Argument.IsNotNull ( decisionHelper, nameof (decisionHelper));
			_parametersProvider = parametersProvider;
		    _decisionHelper = decisionHelper;
		    _videoChannel = videoChannel;
		}

		public bool ShouldBlock ( Decision decision, out string reason)
		{
			Argument.IsNotNull ( decision, nameof (decision));
			var p = _parametersProvider.Parameters;
			// The && short-circuits, so with FrozenBlockEnabled off DecisionHelper is not
			// consulted and the decision passes this blocker; FrozenPlateZoneIntersection is
			// handed to it unchanged.
			if ( p.FrozenBlockEnabled && _decisionHelper.IsDecisionFrozen ( _videoChannel, decision, p.FrozenPlateZoneIntersection))
			{
				reason = "plate has same location as previous decision";
				return true;
			}
			reason = null;
			return false;
		}


		private readonly IParametersProvider <ProcessUnitParameters> _parametersProvider;
	    private readonly DecisionHelper _decisionHelper;
	    private readonly IVideoChannel _videoChannel;
	} // FrozenDecisionBlocker
}

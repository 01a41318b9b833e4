/*
 * Blocks a decision by its movement direction, reading the block flags for up, down and undefined
 * from the current process unit parameters on each call.
 */
namespace Recar2.ProcessUnit
{
	using Dalledor.AppServices;
	using Algorithms;
	using Core;
	using Dalledor;
	using Dalledor.Verify;
	
	
	public class DirectionalDecisionBlocker : IDecisionBlocker
	{
		internal	DirectionalDecisionBlocker( IParametersProvider <ProcessUnitParameters> parametersProvider)
		{
			Argument.IsNotNull ( parametersProvider, nameof (parametersProvider));
			_parametersProvider = parametersProvider;
		}

		public bool ShouldBlock ( Decision decision, out string reason)
		{
			Argument.IsNotNull ( decision, nameof (decision));
			// Parameters are read on each call, so a change to the flags takes effect from the
			// next decision.
			var p = _parametersProvider.Parameters;
			bool blocked;
			switch ( decision.MovementDirection)
			{
				case MovementDirection.Up:
					blocked = p.BlockUp;
					break;
				case MovementDirection.Down:
					blocked = p.BlockDown;
					break;
				case MovementDirection.Undefined:
					blocked = p.BlockUndefined;
					break;
				// Any direction value other than Up, Down and Undefined is treated like Undefined.
				default:
					blocked = p.BlockUndefined;
					break;
			} // switch
			if ( blocked)
			{
				reason = $"blocked movement direction [{decision.MovementDirection}]";
				return true;
			}
			reason = null;
			return false;
		}


		private		readonly	IParametersProvider <ProcessUnitParameters>		_parametersProvider;
	} // DirectionalDecisionBlocker
}

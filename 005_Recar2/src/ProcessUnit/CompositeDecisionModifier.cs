/*
 * Runs every decision modifier from a fixed list on the same decision reference, in constructor
 * order, and reports whether any of them changed it.
 */
using System.Collections.Generic;
using System.Linq;
using Dalledor;
using Dalledor.Framework;
using Dalledor.Verify;
using Recar2.Algorithms;

namespace Recar2.ProcessUnit
{
	internal sealed class CompositeDecisionModifier : IDecisionModifier
	{
		public CompositeDecisionModifier ( params IDecisionModifier[] decisionModifiers)
		{
		    Argument.IsNotNull ( decisionModifiers, nameof (decisionModifiers));
            // Null modifiers are skipped, and with none left ModifyDecision returns false.
            _decisionModifiers = decisionModifiers.Where ( m => m != null).ToList ();
		}

		/// <summary>
		/// Возничает true если любой модификатор говорит "да!" 
		/// </summary>
		/// <param name="decision"></param>
		/// <returns></returns>
		public bool ModifyDecision ( Reference <Decision> decision)
		{
			var result = false;
			foreach ( var modifier in _decisionModifiers)
				result |= modifier.ModifyDecision ( decision);
			return result;
		}

        #region field contract

		private readonly IReadOnlyList <IDecisionModifier> _decisionModifiers;

		#endregion
	} // CompositeDecisionModifier
}

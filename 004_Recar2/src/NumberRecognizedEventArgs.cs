using System;
using Dalledor;
using Dalledor.Framework;
using Dalledor.Verify;
using Recar2.Core;

namespace Recar2
{
	public sealed class NumberRecognizedEventArgs : EventArgs
	{
		public long EventId
		{
			get;
			private set;
		}
		
		/// <summary>
		/// Объект, содержащий все принятые решения, вычисленные и используемые алгоритмом
		/// для получения этого результата. Это значение никогда не равно null.
		/// </summary>
		[NotNull]
		public IReadOnlyReference<DecisionContext> DecisionContext
		{
			get;
			private set;
		}

		/// <summary>
		/// A null decision context is rejected, so DecisionContext is never null. EventId is stored
		/// without checks.
		/// </summary>
		internal NumberRecognizedEventArgs(Int64 eventId, IReadOnlyReference<DecisionContext> decisionContext)
		{
			Argument.IsNotNull(decisionContext, "decisionContext");
			EventId = eventId;
			DecisionContext = decisionContext;
		}
	}
}

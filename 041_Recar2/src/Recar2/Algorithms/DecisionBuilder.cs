/*
 * Collects modifiers that adjust an interim decision before it becomes a final Decision. Callers
 * store the current InterimDecision with Update and then call Build. Build runs every registered
 * modifier on that same object in registration order and wraps the result with the given reason.
 * Dispose also disposes any modifier that implements IDisposable.
 */
namespace Recar2.Algorithms
{
	using System;
	using System.Collections.Generic;
	using Dalledor;
	using Recar2.Algorithms.Modifiers;

	public sealed class DecisionBuilder : IModifierDecisionBuilder
	{
		private List<IModifierDecision> _modifyBuilders;

		public DecisionBuilder(IModifierDecision[] modifyBuilders = null)
		{
			// The array's elements are copied into a new list, so RegistrationOfModifier appends
			// to this builder's own list and not to the caller's array.
			_modifyBuilders = new List<IModifierDecision>();
			if (modifyBuilders != null)
			{
				_modifyBuilders.AddRange(modifyBuilders);
			}
		}

		private InterimDecision InterimDecision { get; set; }

		public bool IsDisposed { get; private set; }

		public void RegistrationOfModifier(IModifierDecision modify)
		{
			_modifyBuilders.Add(modify);
		}

		private Decision DecisionGenerate(string reason)
		{
			return new Decision(InterimDecision, reason);
		}

		void IModifierDecisionBuilder.Update(InterimDecision decision)
		{
			InterimDecision = decision;
		}

		Decision IModifierDecisionBuilder.Build(string reason)
		{
			// After Dispose the list is null, so Build skips the modifiers and only wraps the
			// stored decision.
			if (_modifyBuilders != null)
			{
				foreach (IModifierDecision item in _modifyBuilders)
				{
					item.Modify(InterimDecision);
				}
			}

			return DecisionGenerate(reason);
		}

		/// <inheritdoc />
		public void Dispose()
		{
			if (!IsDisposed)
			{
				if (_modifyBuilders != null)
				{
					foreach (IModifierDecision item in _modifyBuilders)
					{
						(item as IDisposable)?.Dispose();
					}
					_modifyBuilders = null;
				}
				IsDisposed = true;
			}
		}

	}
}

/*
 * Hands out decisions one at a time through Reference<Decision> objects and releases those never
 * handed out. FromDecisions and Combine pick an empty, single, list or composite enumerator by
 * count. Each decision passed out is wrapped in a DecisionValueSource, whose Free unreferences the
 * best frame's user data. Dispose runs the same cleanup directly for decisions the caller never
 * received.
 */
namespace Recar2.Algorithms
{
	using System;
	using System.Collections.Generic;
	using Dalledor;
	using Dalledor.Framework;

	public static class DecisionsEnumerator
	{
		/// <summary>
		/// There is a single shared instance, and its Dispose does nothing, so returning it from
		/// several places and disposing it repeatedly has no effect.
		/// </summary>
		[NotNull] public static IDecisionsEnumerator Empty { get; } = new EmptyDecisionsEnumeratorImpl();

		public static IDecisionsEnumerator FromDecisions(IReadOnlyList<Decision> decisions)
		{
			if (decisions == null)
			{
				return Empty;
			}

			switch (decisions.Count)
			{
				case 0:
					return Empty;
				case 1:
					return new SingleDecisionsEnumeratorImpl(decisions[0]);
				default:
					return new DecisionsEnumeratorImpl(decisions);
			}
		}

		public static IDecisionsEnumerator Combine(IDecisionsEnumerator a, IDecisionsEnumerator b)
		{
			// When one side is null or empty, the other is returned as is, without a composite
			// wrapper.
			if (a == null || a.Count == 0)
			{
				if (b == null || b.Count == 0)
				{
					return Empty;
				}

				return b;
			}

			if (b == null || b.Count == 0)
			{
				return a;
			}

			return new CompositeDecisionsEnumeratorImpl(a, b);
		}

		private static void CleanupDecision(Decision decision)
		{
			// Both null-conditional steps make this a no-op when there is no best frame or no user
			// data.
			decision.BestFrame?.UserData?.UnreferenceValue();
		}

		private sealed class DecisionValueSource : ThreadSafeValueSource<Decision>
		{
			private readonly Decision _decision;

			public DecisionValueSource(Decision decision)
			{
				_decision = decision;
			}

			protected override Decision Allocate()
			{
				return _decision;
			}

			/// <summary>
			/// The stored decision itself is handed out, and freeing it runs CleanupDecision on
			/// that same instance.
			/// </summary>
			protected override void Free(Decision value)
			{
				CleanupDecision(value);
			}
		}

		private class EmptyDecisionsEnumeratorImpl : IDecisionsEnumerator
		{
			public int Count => 0;

			public void Dispose()
			{
			}

			public bool TryGetNext(Reference<Decision> decisionReference)
			{
				return false;
			}
		}

		private class CompositeDecisionsEnumeratorImpl : IDecisionsEnumerator
		{
			private readonly IDecisionsEnumerator[] _enumerators;
			private int _current;

			public CompositeDecisionsEnumeratorImpl(params IDecisionsEnumerator[] enumerators)
			{
				_enumerators = enumerators;

				// _current starts at the first enumerator with a positive count, and Count is the
				// sum of all counts; counts 0, 2 and 1 give _current = 1 and Count = 3. If every
				// count is zero, _current goes past the end, so TryGetNext returns false at once.
				_current = -1;
				int count = 0;
				for (int i = 0; i < enumerators.Length; i++)
				{
					int enumeratorCount = enumerators[i].Count;

					if (enumeratorCount > 0 && _current == -1)
					{
						_current = i;
					}

					count += enumeratorCount;
				}

				Count = count;

				if (_current == -1)
				{
					_current = _enumerators.Length;
				}
			}

			public int Count { get; }

			public bool TryGetNext(Reference<Decision> decisionReference)
			{
				Verify.Argument.IsNotNull(decisionReference, nameof(decisionReference));
				Verify.State.IsNotDisposed(this, IsDisposed);

				while (_current < _enumerators.Length)
				{
					if (_enumerators[_current].TryGetNext(decisionReference))
					{
						return true;
					}

					// An exhausted enumerator is disposed as soon as the walk moves past it, which
					// is why Dispose only walks from _current onward.
					_enumerators[_current].Dispose();
					_current++;
				}

				return false;
			}

			public bool IsDisposed { get; private set; }

			public void Dispose()
			{
				if (!IsDisposed)
				{
					for (int i = _current; i < _enumerators.Length; i++)
					{
						_enumerators[i].Dispose();
					}

					IsDisposed = true;
				}
			}
		}

		private class DecisionsEnumeratorImpl : IDecisionsEnumerator
		{
			private readonly IReadOnlyList<Decision> _decisions;
			private       int                        _index;

			public DecisionsEnumeratorImpl(IReadOnlyList<Decision> decisions)
			{
				_decisions = decisions;
			}

			public int Count => _decisions.Count;

			public bool TryGetNext(Reference<Decision> decisionReference)
			{
				Verify.Argument.IsNotNull(decisionReference, nameof(decisionReference));
				Verify.State.IsNotDisposed(this, IsDisposed);

				if (_index >= _decisions.Count)
				{
					return false;
				}

				decisionReference.ReferenceValue(new DecisionValueSource(_decisions[_index]));
				_index++;
				return true;
			}

			public bool IsDisposed { get; private set; }

			public void Dispose()
			{
				if (!IsDisposed)
				{
					// Only decisions at _index and later were never handed out; earlier ones are
					// released through their value sources.
					for (int i = _index; i < _decisions.Count; i++)
					{
						CleanupDecision(_decisions[i]);
					}

					IsDisposed = true;
				}
			}
		}

		private class SingleDecisionsEnumeratorImpl : IDecisionsEnumerator
		{
			private readonly Decision _decision;
			private          bool     _completed;

			public SingleDecisionsEnumeratorImpl(Decision decision)
			{
				_decision = decision;
			}

			public int Count => 1;

			public bool TryGetNext(Reference<Decision> decisionReference)
			{
				Verify.Argument.IsNotNull(decisionReference, nameof(decisionReference));
				Verify.State.IsNotDisposed(this, IsDisposed);

				if (_completed)
				{
					return false;
				}

				decisionReference.ReferenceValue(new DecisionValueSource(_decision));
				_completed = true;
				return true;
			}

			public bool IsDisposed { get; private set; }

			public void Dispose()
			{
				if (!IsDisposed)
				{
					// Once the single decision is handed out, its reference handles cleanup, so
					// Dispose skips it.
					if (!_completed)
					{
						CleanupDecision(_decision);
					}

					IsDisposed = true;
				}
			}
		}
	}
}

/*
 * Wraps each decision phase built by the base factory in an adapter that, when Cyrillic
 * denormalization is turned on, rewrites the plate of every decision the phase yields.
 * ProcessFrame, Flush and ProcessSingleFrame call the wrapped phase first. If a denormalizer
 * exists and the result holds any decisions, they return an enumerator that converts each plate on
 * TryGetNext and puts the changed decision back into the caller's reference. With the flag off,
 * results pass through untouched.
 */
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Framework;
using Dalledor.Verify;
using Recar2.Algorithms;

namespace Recar2.Core
{
	//=========================================================================
	internal sealed class CoreDecisionPhaseFactory : DecisionPhaseFactory
	{
		//---------------------------------------------------------------------
		private readonly IModelProvider _modelProvider;

		//---------------------------------------------------------------------
		private readonly bool _denormalizeToCyrillic;

		//---------------------------------------------------------------------
		public CoreDecisionPhaseFactory(
			IParametersProvider<DecisionAlgParameters> parametersProvider,
			IModifierDecisionBuilder decisionBuilder,
			IModelProvider modelProvider,
			bool denormalizeToCyrillic,
			KnownPlatesAlgorithm knownPlatesAlgorithm = null)
			: base(parametersProvider, knownPlatesAlgorithm, decisionBuilder)
		{
			// The model provider is required even when denormalization is off, although only the
			// adapter's denormalizer reads it.
			Argument.IsNotNull(modelProvider, nameof(modelProvider));

			_modelProvider = modelProvider;
			_denormalizeToCyrillic = denormalizeToCyrillic;
		}

		//---------------------------------------------------------------------
		public override IDecisionPhase CreatePhase(string requester)
		{
			// Each call builds a new adapter around a new base phase, so with the flag on every
			// requester gets its own denormalizer built from the shared model provider.
			return new DecisionAlgAdapter(base.CreatePhase(requester), ParametersProvider, _modelProvider, _denormalizeToCyrillic);
		}
	}

	//=========================================================================
	internal class DecisionAlgAdapter : IDecisionPhase
	{
		//---------------------------------------------------------------------
		public IDecisionPhase Algorithm { get; }

		//---------------------------------------------------------------------
		[NotNull]
		public IParametersProvider<DecisionAlgParameters> ParametersProvider { get; }

		//---------------------------------------------------------------------
		private readonly PlateDenormalizer _plateDenormalizer;

		//---------------------------------------------------------------------
		public DecisionAlgAdapter(IDecisionPhase algorithm, IParametersProvider<DecisionAlgParameters> parametersProvider, IModelProvider modelProvider, bool denormalizeToCyrillic)
		{
			// Only the wrapped phase and the parameters are checked here; modelProvider goes
			// straight to PlateDenormalizer when the flag is set.
			Argument.IsNotNull(algorithm, nameof(algorithm));
			Argument.IsNotNull(parametersProvider, nameof(parametersProvider));

			Algorithm = algorithm;
			ParametersProvider = parametersProvider;
			// A null denormalizer is the pass-through signal that every processing method below
			// tests.
			_plateDenormalizer = denormalizeToCyrillic ? new PlateDenormalizer(modelProvider) : null;
		}

		//=====================================================================
		#region IDecisionPhase Members

		//---------------------------------------------------------------------
		public void Reset() => Algorithm.Reset();

		//---------------------------------------------------------------------
		public IDecisionsEnumerator ProcessFrame(FrameData frameData, IReadOnlyReference<object> userData = null)
		{
			// The wrapped phase is always called first; the adapter only post-processes what it
			// returns.
			var T = Algorithm.ProcessFrame(frameData, userData);
			// An empty result is returned as is, so no wrapper is created when Count is zero, for
			// example for a frame with no decisions.
			return _plateDenormalizer == null || T.Count == 0
				? T : new DenormalizingDecisionsEnumerator(T, _plateDenormalizer);
		}

		//---------------------------------------------------------------------
		public IDecisionsEnumerator Flush()
		{
			// Flush follows the same wrap-or-pass rule as ProcessFrame.
			var T = Algorithm.Flush();
			return _plateDenormalizer == null || T.Count == 0
				? T : new DenormalizingDecisionsEnumerator(T, _plateDenormalizer);
		}

		//---------------------------------------------------------------------
		public IDecisionsEnumerator ProcessSingleFrame(FrameData frameData, IReadOnlyReference<object> userData = null)
		{
			// Single-frame processing uses the same wrap-or-pass rule.
			var T = Algorithm.ProcessSingleFrame(frameData, userData);
			return _plateDenormalizer == null || T.Count == 0
				? T : new DenormalizingDecisionsEnumerator(T, _plateDenormalizer);
		}

		#endregion

		//=====================================================================
		private sealed class DecisionValueSource : ThreadSafeValueSource<Decision>
		{
			//-----------------------------------------------------------------
			private readonly Decision _decision;

			//-----------------------------------------------------------------
			public DecisionValueSource(Decision decision) => _decision = decision;

			//-----------------------------------------------------------------
			protected override Decision Allocate() => _decision;

			//-----------------------------------------------------------------
			protected override void Free(Decision value)
				=> value.BestFrame?.UserData?.UnreferenceValue();
		}
		//---------------------------------------------------------------------
		private sealed class DenormalizingDecisionsEnumerator : IDecisionsEnumerator
		{
			//-----------------------------------------------------------------
			private readonly IDecisionsEnumerator _enumerator;
			/// <summary>
			/// Shared with the owning adapter and with every other enumerator that adapter returns.
			/// </summary>
			private readonly PlateDenormalizer _plateDenormalizer;

			//-----------------------------------------------------------------
			public DenormalizingDecisionsEnumerator(IDecisionsEnumerator enumerator, PlateDenormalizer plateDenormalizer)
			{
				_enumerator = enumerator;
				_plateDenormalizer = plateDenormalizer;
			}

			//-----------------------------------------------------------------
			public int Count => _enumerator.Count;

			//-----------------------------------------------------------------
			public void Dispose() => _enumerator.Dispose();

			//-----------------------------------------------------------------
			public bool TryGetNext(Reference<Decision> decisionReference)
			{
				// The inner enumerator fills the reference first; only then can the decision be
				// read and rewritten.
				if (_enumerator.TryGetNext(decisionReference))
				{
					var d = decisionReference.Value;
					// Each decision's plate is converted, one decision per TryGetNext call.
					var p = _plateDenormalizer.ConvertToCyrillic(d.Plate);
					d = d.ChangePlate(p);
					// The rewritten decision replaces the reference's value through a
					// DecisionValueSource, whose Free unreferences the user data of the decision's
					// best frame.
					decisionReference.ReferenceValue(new DecisionValueSource(d));

					return true;
				}
				// At the end of the sequence the reference is left as the inner enumerator set it.
				return false;
			}
		}
	}
}

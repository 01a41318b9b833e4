/*
 * Holds the providers and algorithm instances that the recognition strategies share; the label
 * algorithm is handed to the pre-recognition algorithm, so both use one instance. Dispose releases
 * only the contexts cache and does nothing on repeat calls.
 */
using System;
using Dalledor;
using Dalledor.Modeling;
using Dalledor.Verify;
using Recar2.Models;

namespace Recar2.Algorithms.Strategies
{
	sealed internal class SharedResources : IDisposable
	{
		public SharedResources(IModelProvider modelProvider, IStencilWeightsProvider stencilWeightsProvider)
		{
			Argument.IsNotNull(modelProvider, "modelProvider");
			Argument.IsNotNull(stencilWeightsProvider, "stencilWeightsProvider");

			ModelProvider = modelProvider;
			StencilWeightsProvider = stencilWeightsProvider;
			Contexts = new();

			LabelAlg = new();
			PreProcessAlg = new();
			PreRecogAlg = new(LabelAlg);
		}

		[NotNull]
		public IModelProvider ModelProvider { get; }

		[NotNull]
		public IStencilWeightsProvider StencilWeightsProvider { get; }

		[NotNull]
		public RecogZoneContextsCache Contexts { get; }

		[NotNull]
		public PreProcessAlg PreProcessAlg { get; }

		[NotNull]
		public PreRecogAlg PreRecogAlg { get; }

		[NotNull]
		public BWLabelAlg LabelAlg { get; }

		[NotNull]
		public MathModelClassifier NoiseClassifier
		{
			// Rebuilds the classifier whenever the provider's current noise model is a different
			// object from the one the cached classifier was built on, so a reloaded model is
			// picked up on the next access.
			get
			{
				var model = ModelProvider.NoiseModelData;
				if (_noiseClassifier == null || !ReferenceEquals(_noiseClassifier.Processor.Model, model))
					_noiseClassifier = MathModelClassifier.FromMathModel("noise", model);

				return _noiseClassifier;
			}
		}

		private MathModelClassifier _noiseClassifier;

		public bool             IsDisposed      { get; private set; }

		public void Dispose()
		{
			if (IsDisposed)
				return;

			Contexts.Dispose();

			IsDisposed = true;
		}
	}
}

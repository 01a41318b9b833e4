/*
 * Chooses which of two recognition strategies handles a request, based on the localization mode in
 * the processing context. Both strategies are built once in the constructor from the same shared
 * resources and reused for every call.
 */
using System;
using Dalledor;
using Dalledor.Primitives;
using Dalledor.Verify;
using Recar2.Algorithms.Preprocessing;
using Recar2.Models;

namespace Recar2.Algorithms.Strategies
{
	internal sealed class RecognitionStrategyPicker
	{
		public RecognitionStrategyPicker(SharedResources resources)
		{
			Argument.IsNotNull(resources, nameof(resources));

			StandardRecognitionStrategy = new StandardRecognitionStrategy(resources);
			LiteRecognitionStrategy = new LiteRecognitionStrategy(resources);
		}

		[NotNull]
		private IRecognitionStrategy StandardRecognitionStrategy { get; }

		[NotNull]
		private IRecognitionStrategy LiteRecognitionStrategy { get; }

		/// <summary>
		/// Returns one of the two cached instances, so every request with the same localization
		/// mode gets the same strategy object; Lite maps to the lite strategy.
		/// </summary>
		public IRecognitionStrategy PickStrategy(ProcessingContext context)
		{
			// YOLO localization shares the standard strategy; any other value throws
			// NotSupportedException instead of silently falling back.
			switch (context.Strategy.Localization)
			{
				case LocalizationStrategy.Lite:
					return LiteRecognitionStrategy;
				case LocalizationStrategy.YoloLocalization:
				case LocalizationStrategy.PreLocalization:
					return StandardRecognitionStrategy;
				default:
					throw new NotSupportedException($"Unknown strategy: {context.Strategy}");
			}
		}
	}
}

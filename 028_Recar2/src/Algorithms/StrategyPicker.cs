/*
 * Returns the processing strategy named by the context's localization setting. Each kind is
 * created on its first request and reused afterwards, and all of them are built over the same
 * SharedResources.
 */
using Dalledor;
using Dalledor.Verify;
using System;

using Recar2.Algorithms.Preprocessing;

namespace Recar2.Algorithms;

internal sealed class StrategyPicker
{
	private PreLocalizationStrategy? _preLocalization;
	private LiteStrategy? _lite;
	private YoloLocalizationStrategy? _yoloLocalization;

	public StrategyPicker(SharedResources resources)
	{
		Argument.IsNotNull(resources, nameof(resources));
		Resources = resources;
	}

	public SharedResources Resources { get; }

	// ReSharper disable once ReturnTypeCanBeNotNullable
	public IProcessingStrategy? PickStrategy(ProcessingContext context)
	{
		return context.Strategy.Localization switch
		       {
			       LocalizationStrategy.PreLocalization  => _preLocalization ??= new(Resources),
			       LocalizationStrategy.Lite             => _lite ??= new(Resources),
			       LocalizationStrategy.YoloLocalization => _yoloLocalization ??= new(Resources),
			       _ => throw new ArgumentException(
				        $"Unknown localization strategy: {context.Strategy.Localization}", nameof(context))
		       };
	}
}

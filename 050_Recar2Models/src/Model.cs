/*
 * Holds a loaded model: its id, a name read from its name source on every access, plate stencils,
 * math models and optional neural-net recognizer definitions. Dispose disposes only the recognizer
 * definitions.
 */
using System;
using System.Collections.Generic;

using Dalledor;
using Dalledor.Localization;

namespace Recar2.Models
{
	public sealed class Model : IDisposable
	{
		[NotNull]
		public String Id { get; }

		[CanBeNull]
		public String Name => NameSource.Value;

		[NotNull]
		private IStringSource NameSource { get; }

		[NotNull]
		public PlateStencilDataCollection Stencils { get; }

		[NotNull]
		public MathModelsCollection MathModels { get; }

		[CanBeNull]
		public IReadOnlyList<NeuroNetRecognizerDefinition> NeuroNetRecognizers { get; }

		internal Model([NotNull] String id,
					   [NotNull] IStringSource nameSource,
					   [NotNull] MathModelsCollection mathModels,
					   [NotNull] PlateStencilDataCollection stencils,
					   [CanBeNull] IReadOnlyList<NeuroNetRecognizerDefinition> neuroNetRecognizers)
		{
			Verify.Argument.IsNeitherNullNorWhitespace(id, nameof(id));
			Verify.Argument.IsNotNull(nameSource, nameof(nameSource));
			Verify.Argument.IsNotNull(mathModels, nameof(mathModels));
			Verify.Argument.IsNotNull(stencils, nameof(stencils));

			Id = id;
			NameSource = nameSource;
			MathModels = mathModels;
			Stencils = stencils;
			NeuroNetRecognizers = neuroNetRecognizers;
		}

		public override String ToString()
		{
			// Returns null when the name source yields no value.
			return this.Name;
		}

		public Boolean IsDisposed { get; private set; }

		public void Dispose()
		{
			// The IsDisposed flag makes repeated Dispose calls do nothing, so each recognizer is
			// disposed at most once.
			if (!this.IsDisposed)
			{
				if (this.NeuroNetRecognizers != null)
				{
					foreach (NeuroNetRecognizerDefinition recognizer in this.NeuroNetRecognizers)
						recognizer.Dispose();
				}

				this.IsDisposed = true;
			}
		}
	}
}

/*
 * Immutable settings for the plate bounds inflater: an on/off flag and horizontal and vertical
 * scale factors. A nested serializer stores each one as a named parameter with a Value attribute
 * and falls back to the defaults for any entry it cannot read.
 */
using System;
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Storage;
using Dalledor.Verify;

namespace Recar2
{
	public sealed class PlateBoundsInflaterParameters
	{
		public static PlateBoundsInflaterParameters Defaults
		{
			get
			{
				// Each access builds a fresh instance: horizontal factor 1.2, vertical 1.1,
				// inflation disabled.
				return new PlateBoundsInflaterParameters(1.2, 1.1, false);
			}
		}

		private class PlateBoundsInflaterSerializer : IParametersSerializer<PlateBoundsInflaterParameters>
		{
			private const String ValueAttributeName = "Value";

			public PlateBoundsInflaterParameters Load(IObjectStorageReader reader)
			{
				Argument.IsNotNull(reader, "reader");
				
				// Defaults is rebuilt for each of these reads and supplies the value for any
				// missing entry.
				bool isEnabled = reader.TryReadParameter<Boolean>("IsEnabled", ValueAttributeName, PlateBoundsInflaterParameters.Defaults.IsEnabled);
				double factorX = reader.TryReadParameter<Double>("HorizontalFactor", ValueAttributeName, PlateBoundsInflaterParameters.Defaults.HorizontalFactor);
				double factorY = reader.TryReadParameter<Double>("VerticalFactor", ValueAttributeName, PlateBoundsInflaterParameters.Defaults.VerticalFactor);
				// The constructor takes both factors first and the flag last. Loaded factors also
				// pass its positivity checks, so a stored zero or negative factor throws rather
				// than falling back to the default.
				return new PlateBoundsInflaterParameters(factorX, factorY, isEnabled);
			}

			public void Save(PlateBoundsInflaterParameters parameters, IObjectStorageWriter writer)
			{
				Argument.IsNotNull(parameters, "parameters");
				Argument.IsNotNull(writer, "writer");
				
				writer.WriteParameter("IsEnabled", ValueAttributeName, parameters.IsEnabled);
				writer.WriteParameter("HorizontalFactor", ValueAttributeName, parameters.HorizontalFactor);
				writer.WriteParameter("VerticalFactor", ValueAttributeName, parameters.VerticalFactor);
			}
		}

		public bool IsEnabled
		{
			get;
			private set;
		}
		
		public double HorizontalFactor
		{
			get;
			private set;
		}

		public double VerticalFactor
		{
			get;
			private set;
		}

		public static IParametersSerializer<PlateBoundsInflaterParameters> Serializer
		{
			get
			{
				// Returns a new serializer on each access; it holds no state.
				return new PlateBoundsInflaterSerializer();
			}
		}

		public PlateBoundsInflaterParameters(double horizontalFactor, double verticalFactor, bool isEnabled)
		{
			// Both factors must be positive; either failing check throws before any property is
			// set.
			Argument.IsPositive(horizontalFactor, "horizontalFactor");
			Argument.IsPositive(verticalFactor, "verticalFactor");
			this.HorizontalFactor = horizontalFactor;
			this.VerticalFactor = verticalFactor;
			this.IsEnabled = isEnabled;
		}
	}
}

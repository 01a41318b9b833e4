/*
 * Groups seven per-phase configurations into one tree that loads, saves and resets together.
 * CompositeConfiguration creates and registers each sub-configuration in its constructor.
 * CompositeConfigurationBase keeps them in registration order and uses each one's Name as the key
 * of a child storage object. Load falls back to defaults one sub-configuration at a time, so a
 * store that holds only some children still yields a complete configuration. Clone builds a fresh
 * tree from the same preset and copies each Parameters value across.
 */
using System.Collections;
using System.Collections.Generic;
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Storage;
using Recar2.VehicleDetectionPhase;
using Recar2.Decisions;

namespace Recar2.Algorithms
{
	public class CompositeConfiguration : CompositeConfigurationBase
	{
		/// <summary>
		/// Kept only so Clone can rebuild the tree, and with it DecisionPhaseConfiguration, from
		/// the same preset.
		/// </summary>
		private readonly VideoChannelMode _defaultsPreset;

		public CompositeAlgorithmConfiguration CompositeAlgorithmConfiguration { get; }

		public ConvenientAlgorithmConfiguration ConvenientAlgorithmConfiguration { get; }

		public MotionDetectionPhaseConfiguration MotionDetectionPhaseConfiguration { get; }

		public VehicleDetectionPhaseConfiguration VehicleDetectionPhaseConfiguration { get; }

		public PlateLocalizationPhaseConfiguration PlateLocalizationPhaseConfiguration { get; }

		public PlateRecognitionPhaseConfiguration PlateRecognitionPhaseConfiguration { get; }

		public DecisionPhaseConfiguration DecisionPhaseConfiguration { get; }

		public CompositeConfiguration(VideoChannelMode defaultsPreset)
		{
			_defaultsPreset = defaultsPreset;

			RegisterConfiguration(CompositeAlgorithmConfiguration = new CompositeAlgorithmConfiguration());
			RegisterConfiguration(ConvenientAlgorithmConfiguration = new ConvenientAlgorithmConfiguration());
			RegisterConfiguration(MotionDetectionPhaseConfiguration = new MotionDetectionPhaseConfiguration());
			RegisterConfiguration(VehicleDetectionPhaseConfiguration = new VehicleDetectionPhaseConfiguration());
			RegisterConfiguration(PlateLocalizationPhaseConfiguration = new PlateLocalizationPhaseConfiguration());
			RegisterConfiguration(PlateRecognitionPhaseConfiguration = new PlateRecognitionPhaseConfiguration());
			// Only the decision phase receives the preset; the other six are built without
			// arguments.
			RegisterConfiguration(DecisionPhaseConfiguration = new DecisionPhaseConfiguration(defaultsPreset));
		}

		public CompositeConfiguration Clone()
		{
			// Construction registers brand-new sub-configurations, so the clone shares no
			// configuration object with this instance; only the Parameters values are carried
			// over, by assignment.
			var clone = new CompositeConfiguration(_defaultsPreset);
			clone.CompositeAlgorithmConfiguration.Parameters = CompositeAlgorithmConfiguration.Parameters;
			clone.ConvenientAlgorithmConfiguration.Parameters = ConvenientAlgorithmConfiguration.Parameters;
			clone.MotionDetectionPhaseConfiguration.Parameters = MotionDetectionPhaseConfiguration.Parameters;
			clone.VehicleDetectionPhaseConfiguration.Parameters = VehicleDetectionPhaseConfiguration.Parameters;
			clone.PlateLocalizationPhaseConfiguration.Parameters = PlateLocalizationPhaseConfiguration.Parameters;
			clone.PlateRecognitionPhaseConfiguration.Parameters = PlateRecognitionPhaseConfiguration.Parameters;
			clone.DecisionPhaseConfiguration.Parameters = DecisionPhaseConfiguration.Parameters;
			return clone;
		}

	}

	public class CompositeConfigurationBase : ISerializableConfiguration, IEnumerable<ISerializableConfiguration>
	{
		private readonly List<ISerializableConfiguration> _configurations;

		public ConfigurationName Name { get; } = new ConfigurationName("Composite");

		public CompositeConfigurationBase()
		{						
			_configurations = new List<ISerializableConfiguration>();
		}

		protected void RegisterConfiguration(ISerializableConfiguration configuration)
		{
			Verify.Argument.IsNotNull(configuration, nameof(configuration));

			_configurations.Add(configuration);	
		}

		public virtual void Load(IObjectStorageReader reader)
		{
			Verify.Argument.IsNotNull(reader, nameof(reader));

			foreach (var configuration in _configurations)
			{
				// Name is cast to string to form the child key. For example,
				// CompositeAlgorithmConfiguration is looked up under "Composite".
				var storage = reader.TryGetChildStorage((string)configuration.Name);
				if (storage != null)
				{
					configuration.Load(storage);
				}
				else
				{
					// A missing child resets only this sub-configuration; the others still load
					// from their own children.
					configuration.SetDefaults();
				}
			}
		}

		public virtual void Save(IObjectStorageWriter writer)
		{
			Verify.Argument.IsNotNull(writer, nameof(writer));

			foreach (var configuration in _configurations)
			{
				// Every registered sub-configuration is written as a child under the same name
				// Load looks for, so Load can find each one again.
				var newWriter = writer.BeginChildObject((string)configuration.Name);
				configuration.Save(newWriter);
				writer.EndChildObject(newWriter);
			}
		}

		public virtual void SetDefaults()
		{
			foreach (var configuration in _configurations)
			{
				configuration.SetDefaults();
			}
		}

		public IEnumerator<ISerializableConfiguration> GetEnumerator()
		{
			// Enumerates through a read-only wrapper, so the list can be extended only through the
			// protected RegisterConfiguration.
			return _configurations.AsReadOnly().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}


}

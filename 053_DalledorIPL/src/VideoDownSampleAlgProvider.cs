/*
 * Wraps a downsample algorithm behind the generic provider interface. Configuration reads and
 * writes go straight to the algorithm, frames are processed by it, and its setup panel is built
 * around the same instance. Applying settings in that panel therefore changes what this provider
 * reports.
 */
using System;
using System.Collections.Generic;
using Dalledor.IPL.Settings;
using Dalledor.Imaging;
using Dalledor.Setup;
using Dalledor.Video;

namespace Dalledor.IPL
{
	public sealed class VideoDownSampleAlgProvider : IVideoProcessAlgProvider
	{
		readonly VideoDownSampleAlg _alg;
		IVideoProcessAlgConfiguration IVideoProcessAlgProvider.Configuration {
			get { return Configuration; }
			set {
				Verify.Argument.IsNotNull(value, "value");
				// Rejects null and any type other than exactly the downsample configuration,
				// derived types included, before the value is assigned.
				Verify.Argument.IsOfExactType<VideoDownSampleAlgConfiguration>(value, "value");

				var alt = value as VideoDownSampleAlgConfiguration;
				if ( value != null )
					Configuration = alt;
			}
		}

		[Obsolete]
		public object Alg
		{
			get { return _alg; }
		}

		public string AlgorithmName
		{
			get { return "Downsample"; }
		}

		public VideoDownSampleAlgConfiguration Configuration
		{
			// No copy is made here; the algorithm's own configuration object is returned and
			// replaced.
			get { return _alg.Configuration; }
			set { _alg.Configuration = value; }
		}

		public IVideoFrameProcessor Processor
		{
			get { return _alg; }
		}

		public string DisplayName { get; set; }


		public VideoDownSampleAlgProvider( VideoDownSampleAlg alg ) {
			Verify.Argument.IsNotNull(alg, "alg");
			_alg = alg;
		}

		public VideoDownSampleAlgProvider() {
			// Without an argument, the provider owns a newly created algorithm.
			_alg = new VideoDownSampleAlg();
		}

		public IEnumerable<ISetupControl> CreateSetupControls( IImageProvider source ) {
			// The source argument isn't used; the panel is bound to this provider's algorithm.
			return new[] { new SetupDownSampleVideoAlg( _alg ) };
		}

		public bool Process( IImageMatrix input, IImageMatrix output ) {
			return _alg.Process( input, output );
		}

		public VideoDownSampleAlgConfiguration CreateDefaultConfiguration() {
			// Returns a new configuration without applying it to the algorithm.
			return new VideoDownSampleAlgConfiguration();
		}

		IVideoProcessAlgConfiguration IVideoProcessAlgProvider.CreateDefaultConfiguration() {
			return CreateDefaultConfiguration();
		}
	}
}

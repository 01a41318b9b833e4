/*
 * Exposes a mirror algorithm through the provider interface. Its configuration property reads and
 * writes the algorithm's own configuration, and Process and Processor both reach that algorithm.
 * The setup panel it creates edits the same instance.
 */
using System;
using System.Collections.Generic;
using Dalledor.IPL.Settings;
using Dalledor.Imaging;
using Dalledor.Setup;
using Dalledor.Video;

namespace Dalledor.IPL
{
	public sealed class VideoMirrorAlgProvider : IVideoProcessAlgProvider
	{
		readonly VideoMirrorAlg _alg;
		IVideoProcessAlgConfiguration IVideoProcessAlgProvider.Configuration {
			get { return Configuration; }
			set {
				Verify.Argument.IsNotNull(value, "value");
				// Only an exact VideoMirrorAlgConfiguration passes; null and subclasses are
				// rejected by these checks.
				Verify.Argument.IsOfExactType<VideoMirrorAlgConfiguration>(value, "value");

				var alt = value as VideoMirrorAlgConfiguration;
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
			get { return "Mirror"; }
		}

		public VideoMirrorAlgConfiguration Configuration
		{
			get { return _alg.Configuration; }
			set { _alg.Configuration = value; }
		}

		public IVideoFrameProcessor Processor
		{
			get { return _alg; }
		}

		public string DisplayName { get; set; }


		/// <summary>
		/// Shares the given algorithm, so configuration set through this provider changes that
		/// instance for everyone who holds it.
		/// </summary>
		public VideoMirrorAlgProvider( VideoMirrorAlg alg ) {
			Verify.Argument.IsNotNull(alg, "alg");
			_alg = alg;
		}

		public VideoMirrorAlgProvider() {
			_alg = new VideoMirrorAlg();
		}

		public IEnumerable<ISetupControl> CreateSetupControls( IImageProvider source ) {
			// The source argument is ignored; each call returns one new panel bound to this
			// algorithm.
			return new[] { new SetupMirorrVideoAlg( _alg ) };
		}

		public bool Process( IImageMatrix input, IImageMatrix output ) {
			return _alg.Process( input, output );
		}

		public VideoMirrorAlgConfiguration CreateDefaultConfiguration() {
			// A fresh default configuration that is not assigned to the algorithm.
			return new VideoMirrorAlgConfiguration();
		}

		IVideoProcessAlgConfiguration IVideoProcessAlgProvider.CreateDefaultConfiguration() {
			return CreateDefaultConfiguration();
		}
	}
}

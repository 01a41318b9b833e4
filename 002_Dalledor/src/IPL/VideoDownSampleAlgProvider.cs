/*
 * Exposes a VideoDownSampleAlg to a processing graph through IVideoProcessAlgProvider. Processing
 * and configuration are forwarded to one wrapped instance, which is either created here or passed
 * in. Reads and writes of Configuration go straight to the algorithm's own property.
 */
using System;
using System.Collections.Generic;
using Dalledor.Imaging;
using Dalledor.IPL.Settings;
using Dalledor.Setup;
using Dalledor.Verify;
using Dalledor.Video;

namespace Dalledor.IPL
{
	/// <summary>
	/// Предсталвяет алгоритм уменьшения размера изображения. Для использования
	/// как часть графа обработки и с поддержкой визуальной настройки.
	/// </summary>
	public sealed class VideoDownSampleAlgProvider : IVideoProcessAlgProvider
	{
		/// <summary>
		/// The wrapped algorithm, fixed for the provider's lifetime.
		/// </summary>
		readonly VideoDownSampleAlg _alg;

		[Obsolete]
		public object Alg => _alg;

		public string AlgorithmName => "Downsample";

		public VideoDownSampleAlgConfiguration Configuration
		{
			get => _alg.Configuration;
			set => _alg.Configuration = value;
		}

		public IVideoFrameProcessor Processor => _alg;

		public string DisplayName { get; set; }

		public VideoDownSampleAlgProvider(VideoDownSampleAlg alg)
		{
			Argument.IsNotNull(alg, nameof(alg));
			_alg = alg;
		}

		public VideoDownSampleAlgProvider()
		{
			_alg = new VideoDownSampleAlg();
		}

		/// <summary>
		/// Returns one setup control built from the wrapped algorithm alone.
		/// </summary>
		public IReadOnlyCollection<ISetupControl> CreateSetupControls(IImageProvider source)
		{
			return new ISetupControl[]
			{ new SetupDownSampleVideoAlg(_alg)
			};
		}

		public bool Process( IImageMatrix input, IImageMatrix output)
		{
			return _alg.Process(input, output);
		}

		/// <summary>
		/// Creates a fresh default configuration without applying it to the algorithm.
		/// </summary>
		public VideoDownSampleAlgConfiguration CreateDefaultConfiguration() => new VideoDownSampleAlgConfiguration();

		/// <summary>
		/// The interface setter rejects null and any type other than exactly
		/// VideoDownSampleAlgConfiguration, then forwards the value to the algorithm.
		/// </summary>
		IVideoProcessAlgConfiguration IVideoProcessAlgProvider.Configuration
		{
			get => Configuration;
			set
			{
				Argument.IsNotNull(value, nameof(value));
				Argument.IsOfExactType<VideoDownSampleAlgConfiguration>(value, nameof(value));
				if (value is VideoDownSampleAlgConfiguration configuration)
				{
					Configuration = configuration;
				}
			}
		}
		IVideoProcessAlgConfiguration IVideoProcessAlgProvider.CreateDefaultConfiguration() => CreateDefaultConfiguration();
	}
}

/*
 * Exposes a VideoMirrorAlg to a processing graph through IVideoProcessAlgProvider. Processing and
 * configuration are forwarded to one wrapped instance, which is either created here or passed in.
 * Reads and writes of Configuration go straight to the algorithm's own property.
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
	/// Предсталвяет алгоритм вертикального отражения изображения. Для использования
	/// как часть графа обработки и с поддержкой визуальной настройки.
	/// </summary>
	public sealed class VideoMirrorAlgProvider : IVideoProcessAlgProvider
	{
		/// <summary>
		/// The wrapped algorithm, fixed for the provider's lifetime.
		/// </summary>
		readonly VideoMirrorAlg _alg;

		[Obsolete]
		public object Alg => _alg;

		public string AlgorithmName => "Mirror";

		public VideoMirrorAlgConfiguration Configuration
		{
			get => _alg.Configuration;
			set => _alg.Configuration = value;
		}

		public IVideoFrameProcessor Processor => _alg;

		public string DisplayName { get; set; }

		public VideoMirrorAlgProvider(VideoMirrorAlg alg)
		{
			Argument.IsNotNull(alg, nameof(alg));
			_alg = alg;
		}

		public VideoMirrorAlgProvider()
		{
			_alg = new VideoMirrorAlg();
		}

		/// <summary>
		/// Returns one setup control built from the wrapped algorithm alone.
		/// </summary>
		public IReadOnlyCollection<ISetupControl> CreateSetupControls(IImageProvider source)
		{
			return new ISetupControl[]
			{ new MirrorVideoAlgSetupControl(_alg)
			};
		}

		public bool Process(IImageMatrix input, IImageMatrix output)
		{
			return _alg.Process(input, output);
		}

		/// <summary>
		/// Creates a fresh default configuration without applying it to the algorithm.
		/// </summary>
		public VideoMirrorAlgConfiguration CreateDefaultConfiguration() => new VideoMirrorAlgConfiguration();

		/// <summary>
		/// The interface setter rejects null and any type other than exactly
		/// VideoMirrorAlgConfiguration, then forwards the value to the algorithm.
		/// </summary>
		IVideoProcessAlgConfiguration IVideoProcessAlgProvider.Configuration
		{
			get => Configuration;
			set
			{
				Argument.IsNotNull(value, nameof(value));
				Argument.IsOfExactType<VideoMirrorAlgConfiguration>(value, nameof(value));
				if (value is VideoMirrorAlgConfiguration configuration)
				{
					Configuration = configuration;
				}
			}
		}
		IVideoProcessAlgConfiguration IVideoProcessAlgProvider.CreateDefaultConfiguration() => CreateDefaultConfiguration();
	}
}

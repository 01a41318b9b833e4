/*
 * Exposes a CorrectDistortionAlg to a processing graph through IVideoProcessAlgProvider.
 * Processing, setup controls and configuration are all forwarded to one wrapped instance, which is
 * either created here or passed in. Reads and writes of Configuration go straight to the
 * algorithm, so its null check applies to them.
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
	/// Предсталвяет алгоритм по корректировке дисторсии изображения. Для использования
	/// как часть графа обработки и с поддержкой визуальной настройки.
	/// </summary>
	public class CorrectDistortionAlgProvider : IVideoProcessAlgProvider
	{
		/// <summary>
		/// The wrapped algorithm, fixed for the provider's lifetime.
		/// </summary>
		readonly CorrectDistortionAlg _alg;

		[Obsolete]
		public object Alg => _alg;

		public string AlgorithmName => "CorrectDistortion";

		public CorrectDistortionAlgConfiguration Configuration
		{
			get => _alg.Configuration;
			set => _alg.Configuration = value;
		}

		public IVideoFrameProcessor Processor => _alg;

		public string DisplayName { get; set; }

		public CorrectDistortionAlgProvider(CorrectDistortionAlg alg)
		{
			Argument.IsNotNull(alg, nameof(alg));
			_alg = alg;
		}

		public CorrectDistortionAlgProvider()
		{
			_alg = new CorrectDistortionAlg();
		}

		public IReadOnlyCollection<ISetupControl> CreateSetupControls(IImageProvider source) => _alg.CreateSetupControls(source);
		public bool Process(IImageMatrix input, IImageMatrix output) => _alg.Process(input, output);

		/// <summary>
		/// Returns a fresh default configuration without applying it to the algorithm.
		/// </summary>
		public CorrectDistortionAlgConfiguration CreateDefaultConfiguration() => new CorrectDistortionAlgConfiguration();

		/// <summary>
		/// The interface setter accepts only an object of exactly the
		/// CorrectDistortionAlgConfiguration type, not a subclass, before forwarding it to the
		/// algorithm.
		/// </summary>
		IVideoProcessAlgConfiguration IVideoProcessAlgProvider.Configuration
		{
			get => Configuration;
			set
			{
				Argument.IsNotNull(value, nameof(value));
				Argument.IsOfExactType<CorrectDistortionAlgConfiguration>(value, nameof(value));
				if (value is CorrectDistortionAlgConfiguration configuration)
				{
					Configuration = configuration;
				}
			}
		}
		IVideoProcessAlgConfiguration IVideoProcessAlgProvider.CreateDefaultConfiguration() => CreateDefaultConfiguration();
	}
}

/*
 * Wraps a delegate as a processing algorithm with no configuration and no setup controls. One
 * constructor takes a function that returns the processed matrix; the other takes a function that
 * fills output and reports success. Each constructor sets only its own delegate, so Process uses
 * whichever one was supplied.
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
	/// Тестовый алгоритм - передает входящую матрицу не меняя. Для использования
	/// как часть графа обработки и с поддержкой визуальной настройки.
	/// </summary>
	public class DummyVideoProcessAlg2 : IVideoProcessAlgProvider
	{
		readonly Func<IImageMatrix, IImageMatrix> _process;
		readonly Func<IImageMatrix, IImageMatrix, bool> _process2;

		public DummyVideoProcessAlg2(Func<IImageMatrix, IImageMatrix> process)
		{
			Argument.IsNotNull(process, nameof(process));
			_process = process;
		}

		public string AlgorithmName => "Dummy";

		[Obsolete]
		public object Alg => null;

		public IVideoFrameProcessor Processor => null;

		public string DisplayName { get; set; }

		public DummyVideoProcessAlg2(Func<IImageMatrix, IImageMatrix, bool> process)
		{
			Argument.IsNotNull(process, nameof(process));
			_process2 = process;
		}

		public IReadOnlyCollection<ISetupControl> CreateSetupControls(IImageProvider source) => new ISetupControl[0];

		/// <summary>
		/// With the single-argument function, the returned matrix is copied into output and true is
		/// returned. A null output makes it return false without calling the function.
		/// </summary>
		public bool Process(IImageMatrix input, IImageMatrix output)
		{
			if (_process2 != null)
				return _process2(input, output);

			if (_process != null && output != null)
			{
				_process(input).CopyTo(output);
				return true;
			}
			return false;
		}

		IVideoProcessAlgConfiguration IVideoProcessAlgProvider.CreateDefaultConfiguration() => null;

		/// <summary>
		/// Always reads null and ignores any assigned value.
		/// </summary>
		IVideoProcessAlgConfiguration IVideoProcessAlgProvider.Configuration
		{
			get => null; set {}
		}
	}
}

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dalledor;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Imaging.GdiPlus;
using Dalledor.IPL;
using Recar2.Algorithms;
using Recar2.Internals;

namespace Recar2
{
	/// <summary>
	/// Предоставляет класс, содержащий методы используемые для работы с изображениями.
	/// </summary>
	[PublicAPI]
	public sealed class ImageCore : BaseCore
	{
		/// <summary>
		/// Image transformers are keyed by video channel id. A channel with no entry, such as
		/// channel 0 when it is not a video channel, is processed without any transform.
		/// </summary>
		private readonly Dictionary<int, ImageTransformer> _imageTransformers;

		/// <summary>
		/// The keys mark the channels that are being processed now. The value is never read.
		/// </summary>
		private readonly ConcurrentDictionary<int, bool> _isBusyProcessImageChannel = new ConcurrentDictionary<int, bool>();
		private readonly ConcurrentDictionary<int, DurationSync> _channelsDuration = new ConcurrentDictionary<int, DurationSync>();
		private readonly ConcurrentDictionary<int, ImageProcessLimiter> _isLimitProcessImageChannel = new ConcurrentDictionary<int, ImageProcessLimiter>();

		/// <summary>
		/// Создает экземпляр класса.
		/// </summary>
		/// <param name="parameters">Параметры инициализации объекта класса <see cref="ImageCore"/>.</param>
		public ImageCore(ImageCoreInitializationParameters parameters = null)
			: base(parameters ?? new ImageCoreInitializationParameters())
		{
			_imageTransformers = new Dictionary<int, ImageTransformer>(_kernel.VideoChannels.Count);

			foreach (var vchannel in _kernel.VideoChannels)
				_imageTransformers.Add(vchannel.Id, new ImageTransformer(vchannel.ImageTransformParametersSource));
		}

		/// <inheritdoc/>
		protected override void Disposing()
		{
			// The values are copied to an array first so the timers can be disposed while other
			// threads may still change the dictionary.
			foreach (var item in _channelsDuration.Values.ToArray())
				item.Dispose();

			_imageTransformers.Clear();
		}

		#region Image



		/// <summary>
		/// Обработка изображения.
		/// </summary>
		/// <param name="matrix">Матрица изображения.</param>
		/// <param name="channelNum">Номер канала(ноль это канал обработки изображений).</param>
		/// <param name="cancellationToken">Токен отмены операции.</param>
		public IDecisionsEnumerator ProcessImage(Matrix matrix, int channelNum = 0, CancellationToken cancellationToken = default)
		{
			// Two calls on the same channel are rejected instead of queued. The ContainsKey check
			// and the AddOrUpdate that follows are two separate steps.
			Verify.Argument.IsFalse(_isBusyProcessImageChannel.ContainsKey(channelNum), nameof(channelNum), @"Канал занят обработкой изображения.");

			_isBusyProcessImageChannel.AddOrUpdate(channelNum, false, (i, b) => b);

			try
			{
				var limiter = GetLimiter(channelNum);

				// The minimum interval since the last image on this channel is waited out first,
				// and the limit is checked after that.
				WaitDuration(channelNum, cancellationToken);

				// The limiter is checked against local time, DateTime.Now.
				if (!limiter.CanProcessed(DateTime.Now))
					throw new InvalidOperationException("Превышен лимит количества распознаваемых изображений.");

				if (_imageTransformers.ContainsKey(channelNum))
				{
					using (var dataRef = matrix.LockData())
					using (var refDataRef = Reference.FromInstance(dataRef))
					// Disposing the reference releases the transformed image, also when the
					// transform or the kernel call throws.
					using (var transformedImageDataReference = new Reference<ImageData>())
					{
						ImageTransformResult result = _imageTransformers[channelNum].Transform(refDataRef.Value, transformedImageDataReference, _kernel.ImageDataAllocator);

						// Only the result Success sends the transformed image on. Any other result
						// falls through and the original matrix is processed.
						if (result == ImageTransformResult.Success)
						{
							return _kernel.ProcessImage(new Matrix(transformedImageDataReference.Value), channelNum, cancellationToken);
						}
					}
				}

				return _kernel.ProcessImage(matrix, channelNum, cancellationToken);
			}
			finally
			{
				// The busy flag is always removed, even after the limit exception or a cancelled
				// wait.
				_isBusyProcessImageChannel.TryRemove(channelNum, out var b);
			}
		}

		/// <summary>
		/// Асинхронная обработка изображения.
		/// </summary>
		/// <param name="matrix">Матрица изображения.</param>
		/// <returns>
		/// Задача, которая представляет асинхронную операцию и может использоваться для управления ее жизненным циклом.
		/// </returns>
		/// <param name="channelNum">Номер канала(ноль это канал обработки изображений).</param>
		/// <param name="cancellationToken">Токен отмены операции.</param>
		public Task<IDecisionsEnumerator> ProcessImageAsync(Matrix matrix, int channelNum = 0, CancellationToken cancellationToken = default)
			=> Task.Run(() => ProcessImage(matrix, channelNum, cancellationToken), cancellationToken);

		/// <summary>
		/// Обработка изображения.
		/// </summary>
		/// <param name="matrix">Матрица изображения.</param>
		/// <returns>
		/// Последовательность всех возможных результатов обработки изображения с указанием того,
		/// какие трансформации для чего необходимо применять.
		/// </returns>
		/// <param name="channelNum">Номер канала(ноль это канал обработки изображений).</param>
		/// <param name="cancellationToken">Токен отмены операции.</param>
		public IReadOnlyCollection<PlateVariant> ProcessImageByVariants(Matrix matrix, int channelNum = 0, CancellationToken cancellationToken = default)
		{
			Verify.Argument.IsFalse(_isBusyProcessImageChannel.ContainsKey(channelNum), nameof(channelNum), @"Канал занят обработкой изображения.");

			_isBusyProcessImageChannel.AddOrUpdate(channelNum, false, (i, b) => b);

			try
			{
				var limiter = GetLimiter(channelNum);

				WaitDuration(channelNum, cancellationToken);

				if (!limiter.CanProcessed(DateTime.Now))
					throw new InvalidOperationException("Превышен лимит количества распознаваемых изображений.");

				if (_imageTransformers.ContainsKey(channelNum))
				{
					using (var dataRef = matrix.LockData())
					using (var refDataRef = Reference.FromInstance(dataRef))
					using (var transformedImageDataReference = new Reference<ImageData>())
					{
						ImageTransformResult result = _imageTransformers[channelNum].Transform(refDataRef.Value, transformedImageDataReference, _kernel.ImageDataAllocator);

						if (result == ImageTransformResult.Success)
						{
							return _kernel.ProcessImageByVariants(new Matrix(transformedImageDataReference.Value), channelNum, cancellationToken).ToArray();
						}
					}
				}

				return _kernel.ProcessImageByVariants(matrix, channelNum, cancellationToken).ToArray();
			}
			finally
			{
				_isBusyProcessImageChannel.TryRemove(channelNum, out var b);
			}
		}

		/// <summary>
		/// Обработка изображения.
		/// </summary>
		/// <param name="imagePath">Путь к файлу изображения.</param>
		/// <param name="channelNum">Номер канала(ноль это канал обработки изображений).</param>
		/// <param name="cancellationToken">Токен отмены операции.</param>
		public IDecisionsEnumerator ProcessImage(string imagePath, int channelNum = 0, CancellationToken cancellationToken = default)
			=> ProcessImage(Matrix.LoadFrom(GdiPlusMatrixReader.Instance, imagePath), channelNum, cancellationToken);

		/// <summary>
		/// Асинхронная обработка изображения.
		/// </summary>
		/// <param name="filename">Путь к файлу изображения.</param>
		/// <returns>
		/// Задача, которая представляет асинхронную операцию и может использоваться для управления ее жизненным циклом.
		/// </returns>
		/// <param name="channelNum">Номер канала(ноль это канал обработки изображений).</param>
		/// <param name="cancellationToken">Токен отмены операции.</param>
		public Task<IDecisionsEnumerator> ProcessImageAsync(string filename, int channelNum = 0, CancellationToken cancellationToken = default)
			=> Task.Run(() => ProcessImage(filename, channelNum, cancellationToken), cancellationToken);

		/// <summary>
		/// Обработка изображения.
		/// </summary>
		/// <param name="image">Изображение.</param>
		/// <param name="channelNum">Номер канала(ноль это канал обработки изображений).</param>
		/// <param name="cancellationToken">Токен отмены операции.</param>
		public IDecisionsEnumerator ProcessImage(Bitmap image, int channelNum = 0, CancellationToken cancellationToken = default)
			=> ProcessImage(Matrix.LoadFrom(GdiPlusMatrixReader.Instance, image), channelNum, cancellationToken);

		/// <summary>
		/// Асинхронная обработка изображения.
		/// </summary>
		/// <param name="image">Изображение.</param>
		/// <returns>
		/// Задача, которая представляет асинхронную операцию и может использоваться для управления ее жизненным циклом.
		/// </returns>
		/// <param name="channelNum">Номер канала(ноль это канал обработки изображений).</param>
		/// <param name="cancellationToken">Токен отмены операции.</param>
		public Task<IDecisionsEnumerator> ProcessImageAsync(Bitmap image, int channelNum = 0, CancellationToken cancellationToken = default) =>
			Task.Run(() => ProcessImage(image, channelNum, cancellationToken), cancellationToken);

		#endregion


		/// <summary>
		/// The limiter is created on first use with the TimeInterval and ImageCountLimit in force
		/// at that time. Later calls keep the same limiter for the channel.
		/// </summary>
		private ImageProcessLimiter GetLimiter(int channelNum) =>
			_isLimitProcessImageChannel.AddOrUpdate(channelNum, new ImageProcessLimiter(TimeInterval, ImageCountLimit), (i, l) => l);

		/// <summary>
		/// Blocks until the previous DurationSync for the channel has fired, then starts a new
		/// timer so the next image on that channel waits ImageProcessMinDuration.
		/// </summary>
		private void WaitDuration(int channelNum, CancellationToken cancellation)
		{
			// The first call on a channel has no earlier timer and does not wait.
			if (_channelsDuration.TryGetValue(channelNum, out var sync))
				sync.Wait(cancellation);

			var newSync = new DurationSync(ImageProcessMinDuration);
			_channelsDuration.AddOrUpdate(channelNum, i => newSync, (i, s) =>
			{
				// The timer being replaced is captured here so it can be disposed after the swap.
				sync = s;
				return newSync;
			});

			(sync)?.Dispose();
		}


		private sealed class DurationSync : IDisposable
		{
			private readonly Timer _timer;
			private readonly ManualResetEventSlim _slim;

			public DurationSync(Int64 duration)
			{
				_slim = new ManualResetEventSlim();
				// Fires once after duration milliseconds and sets the event. An infinite period
				// turns periodic signalling off.
				_timer = new Timer(_ => _slim.Set(), null, duration, Timeout.Infinite);
			}

			public void Dispose()
			{
				_timer.Dispose();
				_slim.Dispose();
			}

			public void Wait(CancellationToken cancellationToken) => _slim.Wait(cancellationToken);
		}
	}
}

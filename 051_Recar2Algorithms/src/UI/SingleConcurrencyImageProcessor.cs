/*
 * Runs plate recognition on one image at a time without blocking the caller. Each new
 * ProcessImageAsync call cancels the previous call's token source, so a call that has been
 * superseded reports Canceled. The image is converted into a pooled Matrix on a thread-pool task.
 * Recognition and the decision phase then run under a lock, because they share one algorithm and
 * one configuration whose parameters are overwritten on every call. The surviving plate variants
 * go through a freshly reset decision phase as a single frame, and the decisions come back as
 * DecisionInfo.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Dalledor;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Verify;

namespace Recar2.Algorithms.UI;

/// <summary>
/// Обработчик изображения который может одновременно принимать во внимание только одно обрабатываемое изображение.
/// </summary>
internal sealed class SingleConcurrencyImageProcessor : IDisposable
{
    #region Поля

    /// <summary>
    /// Holds the conversion matrices that are reused across calls. Take and Return are called from
    /// concurrent tasks.
    /// </summary>
    private readonly Pool<Matrix> _pool;
    /// <summary>
    /// Holds the token source of the call in flight. It is swapped atomically, so a newer call can
    /// cancel an older one, and a finishing call clears the field only if the field still holds its
    /// own source.
    /// </summary>
    private CancellationTokenSource? _cancellation;
    /// <summary>
    /// Serializes access to _algorithm and _configuration, which every call shares and mutates.
    /// </summary>
    private readonly object _syncProcess = new();
    private readonly CompositeAlgorithm _algorithm;
    private readonly CompositeConfiguration _configuration;

    #endregion
    #region Конструктор

    public SingleConcurrencyImageProcessor(PPAPhasesFactory factory)
    {
        Argument.IsNotNull(factory, nameof(factory));

        PPAPhasesFactory configured = factory.Clone(out CompositeConfiguration configuration);
        // The cloned factory and the algorithm are built from this configuration, so writing
        // Parameters on it changes the next Recognize.
        _configuration = configuration;

        var algFactory = new CompositeAlgorithmFactory(configured);
        _algorithm = algFactory.CreateAlgorithm("test");

        _pool = new Pool<Matrix>();
    }

    #endregion
    #region Реализация IDisposable

    public void Dispose()
    {
        try
        {
            // Cancels any call in flight before the algorithm is disposed. An
            // ObjectDisposedException is swallowed so that _pool.Clear still runs.
            Interlocked.Exchange(ref _cancellation, null)?.Cancel();
            _algorithm.Dispose();
        }
        catch (ObjectDisposedException)
        {
            // ignored
        }

        _pool.Clear();
    }

    #endregion 
    #region Обработка изображения

    /// <summary>
    /// Обрабатывает входящее изображение асинхронно и возвращает итоговые решения о распознанных номерах.
    /// </summary>
    /// <param name="imageMatrix">Исходное изображение.</param>
    /// <param name="parameters">Параметры обработки.</param>
    /// <returns>Итоговые номера.</returns>
    public async Task<ImageProcessingResult> ProcessImageAsync(IImageMatrix imageMatrix, ConvenientAlgorithmParameters parameters)
    {
        Argument.IsNotNull(parameters, nameof(parameters));

        // A null or empty image returns before _cancellation is touched, so a call already running
        // is not cancelled.
        if (imageMatrix is null || imageMatrix.IsEmpty)
        {
            return ImageProcessingResult.NoPlates;
        }

        IReadOnlyList<DecisionInfo>? decisions;
        using (CancellationTokenSource cancellation = new())
        {
            // Installs this call's source and cancels the previous one. For example, if call A is
            // running and call B arrives, A's token is cancelled and A ends with Canceled.
            Interlocked.Exchange(ref _cancellation, cancellation)?.Cancel();

            CancellationTokenSource? current;
            try
            {
                decisions = await ProcessImageAsyncCore(imageMatrix, parameters, cancellation.Token).ConfigureAwait(false);
            }
            finally
            {
                // Clears the field only if it still holds this call's source. If a newer call has
                // replaced it, the field is left alone so the newer call can still be cancelled.
                // The returned value shows whether this call was superseded.
                current = Interlocked.CompareExchange(ref _cancellation, null, cancellation);
            }
            // Also true after Dispose, which nulls the field and cancels the source.
            bool isCanceled = current != cancellation || cancellation.IsCancellationRequested;
            if (isCanceled)
            {
                return ImageProcessingResult.Canceled;
            }
        }

        // A null list means the decision phase yielded nothing.
        return decisions is not null
            ? new ImageProcessingResult(decisions)
            : ImageProcessingResult.NoPlates;
    }

    private async Task<IReadOnlyList<DecisionInfo>?> ProcessImageAsyncCore(
        IImageMatrix imageMatrix, ConvenientAlgorithmParameters parameters, CancellationToken cancellationToken)
    {
        if (imageMatrix is null || imageMatrix.IsEmpty || parameters is null)
        {
            return null;
        }

        try
        {
            // Passing the token means that a cancellation before the task starts makes the await
            // throw OperationCanceledException, and the catch below turns that into null.
            return await Task<List<DecisionInfo>?>.Run(() =>
            {
                if (imageMatrix.IsEmpty)
                {
                    return null;
                }

                // Creates a new Matrix when the pool is empty.
                Matrix? computationalMatrix = _pool.Take();

                try
                {
                    // Conversion happens outside the lock, so a newer image can be converted while
                    // an older one is still being recognized.
                    computationalMatrix.Resize(imageMatrix.Width, imageMatrix.Height);
                    ColorSpaceConverter.Convert(imageMatrix, computationalMatrix);

                    List<DecisionInfo>? decisions = null;
                    lock (_syncProcess)
                    {
                        // Checked after the lock is acquired, so a call superseded while it waited
                        // stops here.
                        if (cancellationToken.IsCancellationRequested)
                        {
                            return null;
                        }

                        _configuration.ConvenientAlgorithmConfiguration.Parameters = parameters;

                        // Keeps variants whose number fits their stencil and that have at most one
                        // unrecognized symbol, ordered by descending confidence.
                        List<PlateVariant> plateVariants = _algorithm.Recognize(computationalMatrix, null, cancellationToken).
                            Where(v => v.Variant.Stencil.IsCorrectNumber(v.Variant.ToNumber()) && v.Variant.UnrecognizedSymbolCount <= 1).
                            OrderByDescending(v => v.Variant.Estimate.Confidence).
                            ToList();

                        if (cancellationToken.IsCancellationRequested)
                        {
                            return null;
                        }

                        IDecisionPhase decision = _algorithm.PhasesProvider.DecisionPhase;
                        // The reset makes each image be judged alone, without state left from
                        // earlier frames.
                        decision.Reset();

                        using IDecisionsEnumerator enumerator = decision.ProcessSingleFrame(new FrameData(DateTime.Now, plateVariants), null);
                        using Reference<Decision> reference = new();

                        while (enumerator.TryGetNext(reference))
                        {
                            // The list is created on the first decision, so it stays null when
                            // there are none.
                            decisions ??= new List<DecisionInfo>();
                            decisions.Add(DecisionInfo.FromDecision(reference.Value));
                        }
                    }

                    // A cancellation that arrives during the decision phase still discards the
                    // result.
                    return cancellationToken.IsCancellationRequested ? null : decisions;
                }
                finally
                {
                    // Returns the matrix even on an early return or an exception.
                    _pool.Return(computationalMatrix);
                }
            }, cancellationToken).ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        { }

        // Reached only after an OperationCanceledException.
        return null;
    }

    #endregion
    #region Вложенные типы

    /// <summary>
    /// Пул повторно используемых объектов.
    /// </summary>
    private sealed class Pool<T> where T : class, new()
    {
        private readonly ConcurrentBag<T> _pool;

        public Pool()
        {
            _pool = new ConcurrentBag<T>();
        }

        /// <summary>
        /// Reuses a pooled item when one is available, otherwise constructs a new one.
        /// </summary>
        public T Take()
        {
            if (!_pool.TryTake(out T? item))
            {
                item = new T();
            }

            return item;
        }

        public void Return(T matrix)
        {
            Argument.IsNotNull(matrix, nameof(matrix));
            _pool.Add(matrix);
        }

        /// <summary>
        /// Empties the bag without disposing the items.
        /// </summary>
        public void Clear()
        {
            while (_pool.TryTake(out _))
            {
            }
        }
    }

    #endregion
}

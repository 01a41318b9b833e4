#region Using

using System;
using System.Collections.Concurrent;
using Dalledor;
using Dalledor.Verify;
using Recar2.Models;

#endregion

namespace Recar2.Algorithms
{
    /// <summary>
    ///     Пул нейросетевых распознавателей для одной нейросетевой модели.
    /// </summary>
    internal sealed class NeuroNetRecognizersPool : IDisposable
    {
        #region Fields

        /// <summary>
        ///     Нейросетевые распознаватели.
        /// </summary>
        private readonly ConcurrentBag<NeuroNetRecognizer> _recognizers;

        #endregion

        #region Construction

        /// <summary>
        ///     Инициализирует новый экземпляр класса <see cref="NeuroNetRecognizersPool"/>.
        /// </summary>
        /// <param name="definition">
        ///     Определение нейросетевой модели.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///     Аргумент <paramref name="definition"/> равен <see langword="null"/>.
        /// </exception>
        public NeuroNetRecognizersPool([NotNull] NeuroNetRecognizerDefinition definition)
        {
            // Fails fast on a null definition, so Take never has to build a recognizer from null
            // later.
            Argument.IsNotNull(definition, nameof(definition));

            Definition = definition;
            // The pool starts empty; recognizers are created lazily by Take and only kept once
            // handed back through Return.
            _recognizers = new ConcurrentBag<NeuroNetRecognizer>();
        }

        #endregion

        #region Properties

        /// <summary>
        ///     Определение нейросетевой модели.
        /// </summary>
        [NotNull]
        public NeuroNetRecognizerDefinition Definition { get; }

        #endregion

        #region Methods

        /// <summary>
        ///     Возвращает нейросетевой распознаватель из пула.
        /// </summary>
        /// <returns>
        ///     Нейросетевой распознаватель из пула или вновь созданный нейросетевой распознаватель, если в пуле
        ///     нет доступных нейросетевых распознавателей.
        /// </returns>
        /// <exception cref="ObjectDisposedException">
        ///     Этот экземпляр уже освобожден.
        /// </exception>
        public NeuroNetRecognizer Take()
        {
            // Checked before touching the bag so a disposed pool never hands out or creates a
            // recognizer.
            State.IsNotDisposed(this, IsDisposed);

            // An empty bag is not an error: a fresh recognizer is built, so the pool grows to the
            // peak number of concurrent callers and never shrinks until disposal.
            return _recognizers.TryTake(out NeuroNetRecognizer recognizer) ? recognizer : new NeuroNetRecognizer(Definition);
        }

        /// <summary>
        ///     Возвращает нейросетевой распознаватель в пул.
        /// </summary>
        /// <param name="recognizer">
        ///     Нейросетевой распознаватель.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///     Аргумент <paramref name="recognizer"/> равен <see langword="null"/>.
        /// </exception>
        /// <exception cref="ObjectDisposedException">
        ///     Этот экземпляр уже освобожден.
        /// </exception>
        public void Return([NotNull] NeuroNetRecognizer recognizer)
        {
            // A null would otherwise sit in the bag and later be handed out by Take.
            Argument.IsNotNull(recognizer, nameof(recognizer));
            State.IsNotDisposed(this, IsDisposed);

            // The bag does not check for duplicates, so returning the same recognizer twice lets
            // two callers share it.
            _recognizers.Add(recognizer);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        ///     Возвращает признак освобожденности этого экземпляра.
        /// </summary>
        /// <value>
        ///     <see langword="true"/> - если этот экземпляр уже освобожден, иначе - <see langword="false"/>.
        /// </value>
        public bool IsDisposed { get; private set; }

        /// <summary>
        ///     Освобождает неуправляемые ресурсы и вызывает освобождение управляемых ресурсов.
        /// </summary>
        public void Dispose()
        {
            if (!IsDisposed)
            {
                // Only recognizers currently in the bag are disposed; any still taken out by a
                // caller at this moment are not reached here.
                while (_recognizers.TryTake(out NeuroNetRecognizer nnRecognizer))
                {
                    nnRecognizer.Dispose();
                }

                // Set after draining, so a second Dispose call is a no-op.
                IsDisposed = true;
            }
        }

        #endregion
    }
}

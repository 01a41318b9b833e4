#region Using

using System;
using System.Collections;
using System.Collections.Generic;
using Dalledor;
using Dalledor.Verify;
using Recar2.Models;

#endregion

namespace Recar2.Algorithms
{
    /// <summary>
    ///     Набор пулов нейросетевых распознавателей цифр-знаков для разных нейросетевых моделей.
    /// </summary>
    internal sealed class NeuroNetRecognizersSet : IEnumerable<NeuroNetRecognizersPool>, IDisposable
    {
        #region Fields

        /// <summary>
        ///     Пулы нейросетевых распознавателей цифр-знаков.
        /// </summary>
        private readonly Dictionary<string, NeuroNetRecognizersPool> _pools;

        #endregion

        #region Construction

        /// <summary>
        ///     Инициализирует новый экземпляр класса <see cref="NeuroNetRecognizersSet"/>.
        /// </summary>
        /// <param name="definitions">
        ///     Определения нейросетевых моделей.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///     Аргумент <paramref name="definitions"/> равен <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        ///     В последовательности <paramref name="definitions"/> найден <see langword="null"/>
        ///     или найдены определения нейросетевых моделей с одинаковыми полями
        ///     <see cref="NeuroNetRecognizerDefinition.Id"/>.
        /// </exception>
        public NeuroNetRecognizersSet([NotNull] IEnumerable<NeuroNetRecognizerDefinition> definitions)
        {
            Argument.IsNotNull(definitions, nameof(definitions));

            // Pools are keyed by definition Id; the key comparison is ordinal and case-sensitive
            // by default.
            _pools = new Dictionary<string, NeuroNetRecognizersPool>();

            // Construction either fully succeeds or leaves no live pools behind, because of the
            // catch below.
            try
            {
                foreach (NeuroNetRecognizerDefinition definition in definitions)
                {
                    // A null entry is rejected as an ArgumentException rather than a
                    // NullReferenceException on definition.Id.
                    if (definition == null)
                    {
                        throw new ArgumentException("Sequence contains null definitions.", nameof(definitions));
                    }

                    // Checked explicitly so duplicates raise the documented ArgumentException with
                    // a clear message; Dictionary.Add would also throw, but with a generic one.
                    if (_pools.ContainsKey(definition.Id))
                    {
                        throw new ArgumentException("Found definitions with identical ids.", nameof(definitions));
                    }

                    _pools.Add(definition.Id, new NeuroNetRecognizersPool(definition));
                }
            }
            catch
            {
                // освобождаем объекты, успешно созданные к моменту отлова исключения
                foreach (NeuroNetRecognizersPool pool in _pools.Values)
                {
                    // Pools hold no recognizers yet at this point, but disposing them keeps the
                    // cleanup correct if that changes.
                    pool.Dispose();
                }

                // Rethrows the original exception with its stack trace intact.
                throw;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Ищет пул нейросетевых распознавателей цифр-знаков под заданным идентификатором.
        /// </summary>
        /// <param name="recognizerId">
        ///     Уникальный в рамках набора идентификатор нейросетевой модели и формируемого ею 
        ///     нейросетевого распознавателя.
        /// </param>
        /// <returns>
        ///     Найденный пул нейросетевых распознавателей цифр-знаков.
        ///     Если пул нейросетевых распознавателей не найден,
        ///     возвращается <see langword="null"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        ///     Аргумент <paramref name="recognizerId"/> равен <see langword="null"/>.
        /// </exception>
        /// <exception cref="ObjectDisposedException">
        ///     Этот экземпляр уже освобожден.
        /// </exception>
        [CanBeNull]
        public NeuroNetRecognizersPool TryGetRecognizersPool([NotNull] string recognizerId)
        {
            // The id is not checked for null here; a null id makes Dictionary.TryGetValue throw
            // ArgumentNullException, matching the documented exception.
            State.IsNotDisposed(this, IsDisposed);

            // A missing id yields null rather than throwing; callers must check.
            _pools.TryGetValue(recognizerId, out NeuroNetRecognizersPool nnRecognizer);
            return nnRecognizer;
        }

        #endregion

        #region IEnumerable<NeuroNetRecognizersPool> Members

        /// <summary>
        ///	Возвращает перечислитель, выполняющий перебор всех пулов нейросетевых распознавателей цифр-знаков.
        /// </summary>
        /// <returns>
        ///	Перечислитель, выполняющий перебор всех пулов нейросетевых распознавателей цифр-знаков.
        /// </returns>
        public IEnumerator<NeuroNetRecognizersPool> GetEnumerator()
        {
            // Enumeration does not check disposal, so disposed pools can still be listed after
            // Dispose.
            return _pools.Values.GetEnumerator();
        }

        /// <summary>
        ///	Возвращает перечислитель, выполняющий перебор всех пулов нейросетевых распознавателей цифр-знаков.
        /// </summary>
        /// <returns>
        ///	Перечислитель, выполняющий перебор всех пулов нейросетевых распознавателей цифр-знаков.
        /// </returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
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
                // Each pool drains and disposes its own idle recognizers.
                foreach (NeuroNetRecognizersPool pool in _pools.Values)
                {
                    pool.Dispose();
                }

                // The dictionary is kept, so enumeration after disposal still returns the disposed
                // pools.
                IsDisposed = true;
            }
        }

        #endregion
    }
}

#region Using

using System;
using System.Globalization;
using Dalledor;
using Dalledor.Imaging;
using Dalledor.Primitives;
using Dalledor.Verify;

#endregion

namespace Recar2.Algorithms
{
    /// <summary>
    ///     Распознаватель цифр-знаков на основе технологии искусственных нейронных сетей.
    /// </summary>
    internal sealed class NeuroNetSymbolRecognizer : ISymbolRecognizer
    {
        #region ISymbolRecognizer Members

        /// <summary>
        ///     Возвращает признак потокобезопасности реализации этого распознавателя.
        /// </summary>
        /// <value>
        ///     <see langword="true"/> - если реализация распознавателя потокобезопасна, иначе - <see langword="false"/>.
        /// </value>
        /// <remarks>
        ///     Результат распознавания в таких распознавателях можно уточнить (всегда ими повышается или понижается)
        ///     исходя из критериев технологии, реализованной в распознавателе
        ///     (например, анализ расстояния Евклида - расстояния от результата ANN распознавания
        ///     до ближайшего входного вектора в обучающей выборке ANN).
        /// </remarks>
        public bool IsThreadSafe => true;

        /// <summary>
        ///     Возвращает признак того, что распознаватель обеспечивает уточнение результата распознавателем.
        /// </summary>
        /// <value>
        ///     <see langword="true"/> - если распознаватель обеспечивает уточнение результата, иначе - <see langword="false"/>.
        /// </value>
        public bool ResultCanBeRefined => true;

        /// <summary>
        ///     Метод распознает цифру-знак по указанным границам в исходном изображении,
        ///     используя информацию о местоположении распознаваемой цифры-знака на матричном шаблоне.
        /// </summary>
        /// <param name="context">
        ///     Контекст распознавания данной цифры-знака.
        /// </param>
        /// <param name="layout">
        ///     Матричный шаблон, описывающий привязку расчета к полю,
        ///     и общие для преполагаемых идентификаций поля параметры распознавания.
        /// </param>
        /// <param name="position">
        ///     Позиция распознаваемой цифры-знака, старшая цифра (знак) - у нулевой позиции.
        /// </param>
        /// <param name="bounds">
        ///     Границы цифры-знака на распознаваемом изображении.
        /// </param>
        /// <returns>
        ///     Распознанная цифра-знак.
        /// </returns>
        /// <exception cref="InvalidOperationException">
        ///     В заданном контексте <paramref name="context"/> не определен нейросетевой распознаватель для символа
        ///     <paramref name="position"/> матричный шаблон <paramref name="layout"/>.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        ///     Аргумент <paramref name="context"/> равен <see langword="null"/>.
        ///     Аргумент <paramref name="layout"/> равен <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        ///     Аргумент <paramref name="position"/> не является корректной позицией для цифр-знаков
        ///     матричного шаблона <paramref name="layout"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        ///     Указанный контекст распознавания <paramref name="context"/> не активен.
        /// </exception>
        public Symbol Recognize(RecogZoneContext context, StencilSymbolLayout layout, int position, Rectangle bounds)
        {
            // проверка аргументов
            Argument.IsNotNull(context, nameof(context));
            // Checked before context.IsActive so a null layout gets the null-argument error and
            // not a later failure.
            Argument.IsNotNull(layout, nameof(layout));
            Argument.IsTrue(context.IsActive, nameof(context), "Specified recognition context is not active.");
            // Validates position before GetOrder and later per-position lookups use it.
            Argument.IsValidStencilPosition(layout, position, nameof(position));

            // Order may be null; it is passed through unchanged into every returned Symbol.
            int? order = layout.GetOrder(position);

            // слишком маленькую цифру не распознаем
            if (bounds.Width < 2 && bounds.Height < 2)
            {
                // Only a box under 2 pixels in both directions is skipped; a 1-pixel-wide but tall
                // box still goes on to recognition.
                return Symbol.CreateUnrecognized(order, bounds);
            }

            // получаем пул нейросетевых распознавателей
            NeuroNetRecognizersPool nnRecognizersPool = GetNeuroNetRecognizerPool(context, layout, position);

            Matrix originalMatrix = context.MatrixPack.OriginalMatrix;

            // получаем границы символа на исходном изображении
            Rectangle bound = context.MatrixPack.GetOriginal(bounds);
            // Right and Bottom must be strictly inside the matrix, so a box touching the last
            // column or row is rejected too.
            if (bound.X < 0 || bound.Y < 0 || bound.Right >= originalMatrix.Width || bound.Bottom >= originalMatrix.Height)
            {
                // Unrecognized symbols keep the caller's bounds, not the mapped ones, so results
                // stay in the caller's coordinates.
                return Symbol.CreateUnrecognized(order, bounds);
            }

            // выполняем распознавание с использованием пула нейросетевых распознавателей
            NetOutput info = nnRecognizersPool.Recognize(originalMatrix, bound, layout.Polarity);
            // A character not allowed by the layout at this position is dropped entirely instead
            // of being kept with low confidence.
            if (info.Char.IsUnrecognized() || !layout.IsCorrectSymbol(info.Char, position))
            {
                return Symbol.CreateUnrecognized(order, bounds);
            }

            // применяем замену цифр согласно таблице
            SymbolReplacementTable table = layout.GetAlphabetGroup(position).SymbolReplacementTable;
            if (table != null)
            {
                string cReplacement = table.Replace(info.Char);
                // Only a real change resets the result; an unchanged character keeps the network's
                // own confidence.
                if (cReplacement != info.Char)
                {
                    // A replaced character gets confidence 1.0, so replacement outranks the
                    // network's score for that symbol.
                    info = new NetOutput(cReplacement, 1.0);
                }
            }

            // завершаем процесс распознавания
            return new Symbol(info.Char, order, bounds, info.Confidence, Symbol.RecogSource.Neuronet);
        }

        #endregion

        #region Implementation

        /// <summary>
        ///     Возвращает пул нейросетевых распознавателей для формирования
        ///     нейросетевого распознавателя цифры-знака заданной позиции матричного шаблона.
        /// </summary>
        /// <param name="context">
        ///     Контекст распознавания данной цифры-знака.
        /// </param>
        /// <param name="layout">
        ///     Экранный шаблон, описывающий привязку расчета к полю
        ///     и общие для преполагаемых идентификаций поля параметры распознавания.
        /// </param>
        /// <param name="position">
        ///     Позиция распознаваемой цифры-знака.
        /// </param>
        /// <returns>
        ///     Пул нейросетевых распознавателей для нейросетевой модели с заданным уникальным идентификатором.
        /// </returns>
        /// <exception cref="InvalidOperationException">
        ///     В заданном контексте <paramref name="context"/> не определен нейросетевой распознаватель
        ///     с идентификатором, указанным для символа <paramref name="position"/> матричный шаблон
        ///     <paramref name="layout"/>.
        /// </exception>
        private static NeuroNetRecognizersPool GetNeuroNetRecognizerPool(RecogZoneContext context, StencilSymbolLayout layout, int position)
        {
            // Distinguishes a model with no neural recognizers at all from a model that lacks the
            // one id asked for below.
            if (context.NeuroNetRecognizers == null)
            {
                throw new InvalidOperationException(
                    string.Format(CultureInfo.InvariantCulture, "Для модели '{0}' не определены нейросетевые распознаватели.", context.Model.Id));
            }

            // поиск идентификатора нейросетевого распознавателя для данного символа
            string recognizerId = layout.GetRecognizerIdForPosition(position);

            // начинаем искать распознаватель по его идентификатору 
            NeuroNetRecognizersPool nnRecognizerPool = context.NeuroNetRecognizers.TryGetRecognizersPool(recognizerId);

            // если пул не был найден, то и создать его мы не можем, поэтому генерируем исключение
            if (nnRecognizerPool == null)
            {
                // The set cannot build pools on demand, so an id missing from the model's
                // definitions is a configuration error, not a soft miss.
                throw new InvalidOperationException(
                    string.Format(CultureInfo.InvariantCulture, "Для модели '{0}' не определен нейросетевой распознаватель '{1}'.", context.Model.Id, recognizerId));
            }

            return nnRecognizerPool;
        }

        #endregion
    }
}

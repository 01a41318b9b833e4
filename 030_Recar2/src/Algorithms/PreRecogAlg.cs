#region Using

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Dalledor;
using Dalledor.Imaging;
using Dalledor.Primitives;
using Dalledor.Verify;


#endregion

namespace Recar2.Algorithms
{
    /// <summary>
    /// алгоритм вычисления информации о символах, таких как кол-во пикселей в области по данной границе, 
    /// координаты верхнего левого угла области и класс символа (по классификации из модели) для заданной яркости
    /// </summary>
    internal sealed class PreRecogAlg
    {
        /// <summary>
        /// These classes are passed to GetSymbols as exclusions for the recognition pass only;
        /// localization does not pass them.
        /// </summary>
        private static readonly string[] Exclude = {"I", "1"};
        private readonly BWLabelAlg _bwLabelAlg;
        /// <summary>
        /// Reused across calls to avoid reallocating, so one instance must not be used by two
        /// threads at once.
        /// </summary>
        private readonly Matrix _cacheMatrix = new Matrix();

        public PreRecogAlg(BWLabelAlg bwLabelAlg)
        {
            Argument.IsNotNull(bwLabelAlg, nameof(bwLabelAlg));
            _bwLabelAlg = bwLabelAlg;
        }
        public PreRecogSymbol[] Process(Matrix matrix, RecogZoneContext context,in BrightnessScale brightnessScale, SymbolProperties symbolProperties)
        {
            MathModelClassifier<string> classifier = context.MathModelClassifiers.Generic;
            
            List <byte> brightness = new List<byte>();
            List<PreRecogSymbol> allSymbols = new List<PreRecogSymbol>();
            // GetSymbols works on this copy, so the caller's matrix is left as it was.
            matrix.CopyTo(_cacheMatrix);

            // Walks from brightest to darkest, both ends included; a Step of zero or less never
            // ends the loop.
            for (int b = brightnessScale.Max; b >= brightnessScale.Min; b -= brightnessScale.Step)
            {
                IReadOnlyList<PreRecogSymbol> symbols = RecogUtility.GetSymbols(_bwLabelAlg, _cacheMatrix, b, classifier,symbolProperties,Exclude);
                if (symbols.Count > 0)
                {
                    allSymbols.AddRange(symbols);
                    // Only thresholds that produced symbols are recorded, in descending order.
                    brightness.Add((byte) b);
                }
            }

            // Stores the useful thresholds on the context as a side effect for later phases.
            context.PreRecogThresholds = brightness.ToArray();
            // List.Sort is unstable, so symbols with equal AverageX from different thresholds can
            // end up in any order.
            allSymbols.Sort((a, b) => a.AverageX.CompareTo(b.AverageX));

            return allSymbols.ToArray();
        }


        /// <summary>
        /// Процесс для локализации номерных знаков
        /// </summary>
        /// <exception cref="T:System.ArgumentOutOfRangeException">Аргумент <paramref name="classifier" /> содержит некорректные данные.</exception>
        public PreRecogSymbol[] ProcessLocSymbols([NotNull] Matrix matrix, [NotNull] MathModelClassifier classifier,in BrightnessScale brightnessScale, SymbolProperties symbolProperties)
        {
            List<PreRecogSymbol> allSymbols = new List<PreRecogSymbol>();

            // Both ends are excluded here, unlike Process: with Max 200, Min 40, Step 40 the
            // levels are 160, 120 and 80. The matrix is used directly, not copied.
            for (int b = brightnessScale.Max - brightnessScale.Step; b > brightnessScale.Min; b -= brightnessScale.Step)
            {
                IReadOnlyList<PreRecogSymbol> symbols = RecogUtility.GetSymbolsBounds(_bwLabelAlg, matrix, b, classifier, symbolProperties);
                allSymbols.AddRange(symbols);
            }

            allSymbols.Sort((a, b) => a.AverageX.CompareTo(b.AverageX));

            return allSymbols.ToArray();
        }
    }

    /// <summary>
    /// Символ
    /// </summary>
    public readonly struct PreRecogSymbol
    {

        /// <summary>
        /// Координата левой границы символа
        /// </summary>
        public readonly int Left;

        /// <summary>
        /// Координата верхней границы символа
        /// </summary>
        public readonly int Top;

        /// <summary>
        /// Координата правой границы символа
        /// </summary>
        public readonly int Right;

        /// <summary>
        /// Координата нижней границы символа
        /// </summary>
        public readonly int Bottom;

        /// <summary>
        /// среднее значение X
        /// </summary>
        public readonly double AverageX;
        /// <summary>
        /// Класс данного символа
        /// </summary>
        public readonly string Class;

        /// <summary>
        /// Инициализация
        /// </summary>
        /// <param name="left">Координата левой границы символа</param>
        /// <param name="top">Координата верхней границы символа</param>
        /// <param name="right">Координата правой границы символа</param>
        /// <param name="bottom">Координата нижней границы символа</param>
        /// <param name="averageX">Средняя координата X</param>
        /// <param name="class">Класс данного символа</param>
        public PreRecogSymbol(int left, int top, int right, int bottom, double averageX, string @class)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
            AverageX = averageX;
            Class = @class;
        }

        /// <inheritdoc/>
        public override string ToString()
        {

            return String.Format(CultureInfo.InvariantCulture,"Left = {0}, Top = {1}, Right = {2}, Bottom = {3}, AverageX = {4}, Class = {5}", Left, Top, Right,Bottom, AverageX,Class);
        }
    }
}

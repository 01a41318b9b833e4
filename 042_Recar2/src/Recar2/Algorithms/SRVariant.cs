using System;
using System.Collections.Generic;
using System.Linq;
using Dalledor;
using Dalledor.Primitives;

namespace Recar2.Algorithms
{
    /// <summary>
    /// Представляет вариант распознавания.
    /// </summary>
    public sealed class SRVariant
    {
        /// <summary>
        /// Шаблон, соответствующий данному варианту распознавания.
        /// </summary>
        public PlateStencil Stencil { get; }

        /// <summary>
        /// Возвращает идентификатор модели шаблона данного варианта распознавания.
        /// </summary>
        /// <remarks>Если шаблон не определен, то возвращает пустую строку.</remarks>
        public string ModelId => Stencil.ModelId;

        /// <summary>
        /// Прямоугольная область, ограничивающая все распознанные символы.
        /// </summary>
        public Rectangle SymbolsRect { get; }

        /// <summary>
        /// Возвращает количество нераспознанных символов данного варианта.
        /// </summary>
        public int UnrecognizedSymbolCount => Symbols.Count(s => (s.Order != null) && !s.IsRecognized);

        /// <summary>
        /// Оценка варианта.
        /// </summary>
        public VariantEstimate Estimate { get; }

        /// <summary>
        /// Возвращает значение, определяющее индекс зоны локализации, по которой был построен данный вариант.
        /// </summary>
        public int LocalizationZoneNum { get; }

        /// <summary>
        /// Возвращает прямоугольную зону локализации, по которой данный вариант был построен.
        /// </summary>
        public Rectangle LocalizationZone { get; }

        /// <summary>
        /// Возвращает последовательность символов, составляющих данный вариант.
        /// </summary>
        public Symbol[] Symbols { get; }

        /// <summary>
        /// Возвращает источник распознавания варианта.
        /// </summary>
        public RecognitionSource RecognitionSource { get; }

        /// <summary>
        /// Возвращает координаты выпуклой оболочки (по которой будет строиться слепок).
        /// </summary>
        public IReadOnlyCollection<Point> Points { get; }

        /// <summary>
        /// Создает экземпляр класса.
        /// </summary>
        /// <param name="stencil">Шаблон.</param>
        /// <param name="zoneIndex">Индекс локализационной зоны, по которой был построен данный вариант.</param>
        /// <param name="zone">Локализационная зона</param>
        /// <param name="symbols">Последовательность символов, составляющих данный вариант.</param>
        /// <param name="estimate">Оценка варианта.</param>
        public SRVariant(PlateStencil stencil, int zoneIndex, Rectangle zone, Symbol[] symbols, VariantEstimate estimate, RecognitionSource recognitionSource, IReadOnlyCollection<Point> platePoints = null)
        {
            Verify.Argument.IsNotNull(stencil, nameof(stencil));
            Verify.Argument.IsNotNull(estimate, nameof(estimate));
            Verify.Argument.IsNotNull(symbols, nameof(symbols));
            // A defined stencil fixes the symbol count, so a mismatch is rejected here; an
            // undefined stencil accepts any number of symbols.
            Verify.Argument.IsTrue(!stencil.IsDefined || stencil.SymbolCount == symbols.Length, nameof(symbols), "Количество символов в шаблоне и номере не совпадает.");
            Stencil = stencil;
            LocalizationZoneNum = zoneIndex;
            LocalizationZone = zone;
            Symbols = symbols;
            Estimate = estimate;
            // Bounds are computed once from the array at construction; replacing elements of
            // Symbols later does not update SymbolsRect.
            SymbolsRect = GetBounds(symbols);
            RecognitionSource = recognitionSource;
            // Without an outline the four corners of the localization zone are used, clockwise
            // from the top-left; for a zone at (10, 20) sized 100x30 they are (10,20), (110,20),
            // (110,50), (10,50).
            if (platePoints == null)
            {
                this.Points = new List<Point>() { new Point(this.LocalizationZone.X, this.LocalizationZone.Y),
                                                  new Point(this.LocalizationZone.X + this.LocalizationZone.Width, this.LocalizationZone.Y) ,
                                                  new Point(this.LocalizationZone.X + this.LocalizationZone.Width, this.LocalizationZone.Y + this.LocalizationZone.Height),
                                                  new Point(this.LocalizationZone.X, this.LocalizationZone.Y + this.LocalizationZone.Height)};
            }

            else
            {
                this.Points = platePoints;
            }
        }

        /// <summary>
        /// Вычисляет общую область для заданного набора символов.
        /// </summary>
        private static Rectangle GetBounds(Symbol[] symbols)
        {
            // An empty symbol list gives Rectangle.Empty rather than a box built from
            // uninitialised extremes.
            if (symbols.Length == 0)
                return Rectangle.Empty;

            // The first symbol seeds the extremes so the loop can start at index 1 and no sentinel
            // values are needed.
            Rectangle rect = symbols[0].Bounds;
            int xMin = rect.Left;
            int yMin = rect.Top;
            int xMax = rect.Right;
            int yMax = rect.Bottom;
            for (int i = 1; i < symbols.Length; i++)
            {
                rect = symbols[i].Bounds;
                if (rect.Left < xMin)
                    xMin = rect.Left;
                if (rect.Right > xMax)
                    xMax = rect.Right;
                if (rect.Top < yMin)
                    yMin = rect.Top;
                if (rect.Bottom > yMax)
                    yMax = rect.Bottom;
            }

            // The result is the smallest box covering every symbol; boxes at (0,0,10,20) and
            // (15,2,10,20) give left 0, top 0, right 25, bottom 22.
            return Rectangle.FromLTRB(xMin, yMin, xMax, yMax);
        }

        /// <summary>
        /// Возвращает значение, указывающее, соответствует ли данный вариант шаблону.
        /// </summary>
        public bool IsMatchStencil()
        {
            return Stencil.IsCorrectNumber(ToNumber());
        }

        public double GetAverageConfidenceSymbolsWithoutUnrecog()
        {
            // A stencil with zero symbols would divide by zero, so the average is reported as 0.
            if (this.Stencil.SymbolCount == 0)
            {
                return 0;
            }

            // The sum covers recognised symbols only but is divided by the stencil's full count,
            // so unrecognised positions pull the average down; confidences 0.9 and 0.8 against a
            // 4-symbol stencil give 0.425.
            return this.Symbols.Where(s => s.IsRecognized).Sum(s => s.Confidence) / this.Stencil.SymbolCount;
        }

        /// <summary>
        /// Возвращает строку, состоящую из всех символов данного варианта.
        /// </summary>
        public string ToNumber()
        {
            return Symbols.ToNumber();
        }

        /// <summary>
        /// Возвращает строковое представление данного экземпляра класса.
        /// </summary>
        public override string ToString()
        {
            return $"{ToNumber(),-10} ({Stencil}), [{Estimate}], {SymbolsRect}";
        }
    }
}

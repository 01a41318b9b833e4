using System.Globalization;
using Dalledor;

namespace Recar2.Algorithms
{
    /// <summary>
    /// Содержит информацию и выполняет оценку считывания варианта относительно заданного шаблона.
    /// </summary>
    public sealed class VariantEstimate
    {
        private int _matchingSymbolsCount;
        private int _intersectSymbolsCount;
        private double _prodSymbolsCoords;
        private double _meanSymbolsCoords;
        private double _symbolCenterDist;

        /// <summary>
        /// The shared minimum is made read-only so no caller can alter the static instance through
        /// its setters.
        /// </summary>
        private static VariantEstimate GetMinEstimate()
        {
            var estimate = new VariantEstimate(0, 0);
            estimate.MakeReadOnly();
            return estimate;
        }

        /// <summary>
        /// Инициализирует только для чтения экземпляр класса <see cref="VariantEstimate"/>.
        /// </summary>
        public static readonly VariantEstimate Min = GetMinEstimate();

        /// <summary>
        /// Возвращает значение, определяющее уверенность варианта.
        /// </summary>
        public double Confidence { get; }

        /// <summary>
        /// Возвращает вес шаблона данного варианта.
        /// </summary>
        public double StencilWeight { get; }

        /// <summary>
        /// Получает значение, определяющее количество совпавших символов.
        /// </summary>
        public int MatchingSymbolsCount
        {
            get { return _matchingSymbolsCount; }
            set
            {
                Verify.Argument.IsNotNegative(value, nameof(value));
                // Each setter checks read-only state after the range check, so an out-of-range
                // value on a frozen instance reports the argument error first.
                Verify.State.IsFalse(IsReadOnly, "This instance is read-only.");
                _matchingSymbolsCount = value;
            }
        }

        /// <summary>
        /// Получает значение, определяющее количество пересекающихся символов.
        /// </summary>
        public int IntersectSymbolsCount
        {
            get { return _intersectSymbolsCount; }
            set
            {
                Verify.Argument.IsNotNegative(value, nameof(value));
                Verify.State.IsFalse(IsReadOnly, "This instance is read-only.");
                _intersectSymbolsCount = value;
            }
        }

        /// <summary>
        /// Получает значение, определяющее взаимное произведение координат символов.
        /// </summary>
        public double ProdSymbolsCoords
        {
            get { return _prodSymbolsCoords; }
            set
            {
                // Product and mean of coordinates are restricted to the range 0 to 1.
                Verify.Argument.IsInRange(0, value, 1, nameof(value));
                Verify.State.IsFalse(IsReadOnly, "This instance is read-only.");
                _prodSymbolsCoords = value;
            }
        }

        /// <summary>
        /// Получает значение, определяющее взаимное среднее координат символов.
        /// </summary>
        public double MeanSymbolsCoords
        {
            get { return _meanSymbolsCoords; }
            set
            {
                Verify.Argument.IsInRange(0, value, 1, nameof(value));
                Verify.State.IsFalse(IsReadOnly, "This instance is read-only.");
                _meanSymbolsCoords = value;
            }
        }

        /// <summary>
        /// Получает значение, определяющее взаимное расстояние между середины символов.
        /// </summary>
        public double SymbolCenterDist
        {
            get { return _symbolCenterDist; }
            set
            {
                // The centre distance has no range check; any value is accepted while the instance
                // is writable.
                Verify.State.IsFalse(IsReadOnly, "This instance is read-only.");
                _symbolCenterDist = value;
            }
        }

        /// <summary>
        /// Получает значение, указывающее, является ли данный экземпляр класса <see cref="VariantEstimate"/> доступным только для чтения.
        /// </summary>
        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Превращает данный экземпляр класса <see cref="VariantEstimate"/> в доступный только для чтения.
        /// </summary>
        public void MakeReadOnly()
        {
            // Freezing is one-way; no member sets IsReadOnly back to false.
            IsReadOnly = true;
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="VariantEstimate"/>.
        /// </summary>
        public VariantEstimate(double confidence = 0, double stencilWeight = 0)
        {
            // Only the stencil weight is range-checked; confidence is stored as given.
            Verify.Argument.IsInRange(0, stencilWeight, 1, nameof(stencilWeight));

            Confidence = confidence;
            StencilWeight = stencilWeight;
        }

        /// <summary>
        /// Возвращает строковое представление данного экземпляра класса <see cref="VariantEstimate"/>.
        /// </summary>
        public override string ToString()
        {
            // Invariant culture keeps the decimal separator fixed whatever the thread culture.
            return string.Format(CultureInfo.InvariantCulture, "{0:0.0000} [{1:0.0000}, {2:0.0000}]", Confidence, ProdSymbolsCoords, MeanSymbolsCoords);
        }
    }
}

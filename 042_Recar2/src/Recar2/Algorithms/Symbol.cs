using System;
using System.Diagnostics;
using System.Globalization;
using Dalledor;
using Dalledor.Primitives;

namespace Recar2.Algorithms
{
    /// <summary>
    /// Представляет неизменяемый объект, однозначно определяющий символ.
    /// </summary>
    [DebuggerDisplay("'{Char}', order: {Order}, confidence: {Confidence}")]
    public sealed class Symbol : IEquatable<Symbol>, ICloneable
    {
        /// <summary>
        /// Status is private and fixed at construction, so a symbol's recognised, unrecognised or
        /// undefined state can only be chosen through the constructors and factories.
        /// </summary>
        private readonly Status _status;

        /// <summary>
        /// Инициализирует неизмеяемый экземпляр класса <see cref="Symbol"/> как неопределенный символ.
        /// </summary>
        public static readonly Symbol Undefined = new Symbol(CommonConstants.UndefinedSymbol, null, Rectangle.Empty, 0, Status.Undefined, RecogSource.Unknown);

        /// <summary>
        /// Создает нераспознанный символ.
        /// </summary>
        public static Symbol CreateUnrecognized(int? order, Rectangle rect)
        {
            // Unrecognized symbols always carry zero confidence and an unknown source; the order
            // may be null.
            return new Symbol(CommonConstants.UnrecognizedSymbol, order, rect, 0, Status.Unrecognized, RecogSource.Unknown);
        }

        public enum RecogSource
        {
            Unknown = 0,
            Prerecog = 1,
            Model = 2,
            Neuronet = 3,
            /// <summary>
            /// Стирание ресниц
            /// </summary>
            Replaced = 4
        }

        /// <summary>
        /// Получает значение, указывающее, является ли данный символ неопределенным.
        /// </summary>
        public bool IsUndefined => _status == Status.Undefined;

        /// <summary>
        /// Получает значение, указывающее, является ли данный символ нераспознанным.
        /// </summary>
        public bool IsUnrecognized => _status == Status.Unrecognized;

        /// <summary>
        /// Получает значение, указывающее, является ли данный символ распознанным.
        /// </summary>
        public bool IsRecognized => _status == Status.Recognized;

        /// <summary>
        /// Получает символ.
        /// </summary>
        public string Char { get; }

        /// <summary>
        /// Получает значение, указывающее порядковый номер символа в цепочке.
        /// Может быть равным <c>null</c>, если символ нераспознан.
        /// </summary>
        [CanBeNull]
        public int? Order { get; }

        /// <summary>
        /// Получает прямоугольную область, которая содержит данный символ пластины.
        /// </summary>
        public Rectangle Bounds { get; }

        /// <summary>
        /// Получает или задает коэффициент распознавания символа.
        /// </summary>
        public double Confidence { get; set; }

        /// <summary>
        /// Получает или задает источник распознавания
        /// </summary>
        public RecogSource Source { get; set; }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="Symbol"/>.
        /// </summary>
        /// <param name="char">Символ.</param>
        /// <param name="order">Порядковый номер символа или значение <c>null</c>, если символ нераспознан.</param>
        /// <param name="bounds">Прямоугольная область, которая содержит данный символ пластины.</param>
        /// <param name="confidence">Коэффициент распознавания символа.</param>
        /// <param name="source">Источник распознавания.</param>
        public Symbol(string @char, [CanBeNull] int? order, Rectangle bounds, double confidence, RecogSource source = RecogSource.Unknown) :
            this(@char, order, bounds, confidence, Status.Recognized, source)
        {
            // The public constructor always marks the symbol recognised, so it refuses the
            // unrecognised placeholder character; such symbols must come from CreateUnrecognized.
            Dalledor.Verify.Argument.IsTrue(@char != CommonConstants.UnrecognizedSymbol, nameof(@char));
        }

        /// <summary>
        /// Only this constructor can set a status, which lets copies keep the original state.
        /// </summary>
        private Symbol(string @char, [CanBeNull] int? order, Rectangle bounds, double confidence, Status status, RecogSource source)
        {
            Char = @char;
            Order = order;
            Bounds = bounds;
            Confidence = confidence;
            _status = status;
            Source = source;
        }

        /// <summary>
        /// Создает копию данного объекта с заданной прямоугольной областью, которая содержит данный символ пластины.
        /// </summary>
        public Symbol Relocate(Rectangle rect)
        {
            // Relocate, Clone and Clone(order) copy the private status, which the public
            // constructor would reset to recognised.
            return new Symbol(Char, Order, rect, Confidence, _status, Source);
        }

        #region IEquatable

        /// <summary>
        /// Определяет равенство текущего экземпляра класса <see cref="Symbol"/> и заданного объекта.
        /// </summary>
        public bool Equals(Symbol other)
        {
            if (ReferenceEquals(null, other))
                return false;

            // Equality compares only the character and bounds; order, confidence, source and
            // status are ignored, so two symbols differing only in confidence are equal.
            return other.Char == Char && other.Bounds.Equals(Bounds);
        }

        /// <summary>
        /// Определяет равенство текущего объекта и заданного объекта.
        /// </summary>
        public override bool Equals(object obj)
        {
            return ReferenceEquals(this, obj) || (obj is Symbol && Equals((Symbol)obj));
        }

        /// <summary>
        /// Возвращает хэш-код текущего экземпляра класса <see cref="Symbol"/>
        /// для применения в алгоритмах и структурах данных, таких как хеш-таблица,
        /// которые нуждаются в вычислении хэш-кода.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                // The hash uses the same two fields as Equals so equal symbols hash alike;
                // unchecked lets the multiplication wrap instead of throwing on overflow.
                return (Bounds.GetHashCode() * 397) ^ Char.GetHashCode();
            }
        }

        #endregion

        /// <summary>
        /// Задает коэффициент распознавания символа.
        /// </summary>
        public void SetConfidence(double value)
        {
            // Unlike the Confidence setter, this method enforces the range 0 to 1.
            Verify.Argument.IsInRange(0, value, 1, nameof(value));
            Confidence = value;
        }

        /// <summary>
        /// Возвращает строковое представление данного экземпляра класса <see cref="Symbol"/>.
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "'{0}', {1:0.00000}, {2}", Char, Confidence, Bounds);
        }

        /// <summary>
        /// Возвращает копию данного экземпляра класса <see cref="Symbol"/>.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Возвращает копию данного экземпляра класса <see cref="Symbol"/>.
        /// </summary>
        public Symbol Clone()
        {
            return new Symbol(Char, Order, Bounds, Confidence, _status, Source);
        }

        public Symbol Clone(int? order)
        {
            return new Symbol(Char, order, Bounds, Confidence, _status, Source);
        }

        /// <summary>
        /// Определяет состояние символа.
        /// </summary>
        private enum Status
        {
            Undefined = 0,
            Unrecognized = 1,
            Recognized = 2
        }
    }
}

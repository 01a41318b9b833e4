/*
 * Wraps shared stencil data with a per-instance weight and answers whether a candidate plate
 * string fits the stencil. A plate fits only if its length equals the flattened symbol count, each
 * character is allowed by the alphabet group at its position, and the optional regex then matches
 * it. Region lookup and stripping are passed on to the data's extension methods. Equality and
 * hashing come from the data, so the weight plays no part in them.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Dalledor.Verify;

namespace Recar2
{
    /// <summary>
    ///     Трафарет (шаблон, маска) автомобильного номера
    /// </summary>
    public sealed class PlateStencil : IEquatable<PlateStencil>
    {
        /// <summary>
        /// Its empty Id makes Undefined report IsDefined false, and its empty group keeps
        /// IsSameGroup false for it.
        /// </summary>
        private static readonly PlateStencilData UNDEFINED_STENCIL =
            new PlateStencilData(
                string.Empty,
                string.Empty,
                new StencilLine[0],
                StencilColor.BlackOnWhite
            );

        /// <summary>
        /// Трафарет, не представляющий данных о трафарете - используется для кодирования трафарета, который должен рассмотреть распознаватель.
        /// </summary>
        public static readonly PlateStencil Undefined = new PlateStencil(UNDEFINED_STENCIL);

        private readonly PlateStencilData _stencilData;

        public string Id
        {
            get
            {
                return _stencilData.Id;
            }
        }

        public string ModelId
        {
            get
            {
                return _stencilData.ModelId;
            }
        }

        public StencilColor Color
        {
            get 
            { 
                return _stencilData.Color;
            }
        }

        public int SymbolCount
        {
            get
            {
                // Количество символов трафарета - также количество ячеек
                return _stencilData.Symbols.Count;
            }
        }

        public IReadOnlyList<StencilLine> Lines
        {
            get
            {
                return _stencilData.Lines;
            }
        }

        public IReadOnlyList<StencilSymbol> Symbols
        {
            get
            {
                return _stencilData.Symbols;
            }
        }

        /// <summary>
        /// Set only by the constructor, defaulting to 1.0, and not used by Equals or GetHashCode.
        /// </summary>
        public double Weight { get; }

        /// <summary>
        /// Регулярное выражение, которым определяется трафарет: если масштабированный регион не совпадает с
        /// выражением - регион не соответствует трафарету.
        /// </summary>
        public Regex Regex
        {
            get
            {
                return _stencilData.Regex;
            }
        }

        /// <summary>
        /// Whitespace-only Ids count as undefined, as well as empty ones.
        /// </summary>
        public bool IsDefined {
            get { return !string.IsNullOrWhiteSpace(Id); }
        }

        /// <summary>
        /// The data is held by reference, so several stencils with different weights can share one
        /// data instance.
        /// </summary>
        public PlateStencil(PlateStencilData stencilData, double weight = 1.0)
        {
            Argument.IsNotNull(stencilData, "stencilData");

            _stencilData = stencilData;
            Weight = weight;
        }

        /// <summary>
        /// Проверка принадлежности двух трафаретов к одной группе
        /// </summary>
        /// <param name="stencil">сравниваемый трафарет</param>
        /// <returns><c>true</c> если у обоих трафаретов задана одна и та же группа, иначе <c>false</c></returns>
        public bool IsSameGroup(PlateStencil stencil)
        {
            Argument.IsNotNull(stencil, "stencil");
            // A stencil without a group is never in the same group as anything, itself included;
            // groups "RU" and "ru" match because the comparison ignores case.
            return !string.IsNullOrEmpty(_stencilData.StencilGroup) &&
                   !string.IsNullOrEmpty(stencil._stencilData.StencilGroup) &&
                   string.Equals(_stencilData.StencilGroup, stencil._stencilData.StencilGroup, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Проверка соответствия трафарета некоторому автомобильному номеру.
        /// </summary>
        /// <param name="number">Проверяемое число.</param>
        /// <returns><c>true</c> если число соответствует данному трафарету, иначе <c>false</c></returns>
        public bool IsCorrectNumber(string number)
        {
            Argument.IsNotNull(number, "number");

            // Length is checked first, so a 6-symbol stencil rejects "A123BC7" at once without
            // touching alphabets or regex.
            if (SymbolCount != number.Length)
            {
                return false;
            }

            // Example: digits at position 0 and letters at position 1 let "1A" pass, while "A1"
            // fails at position 0.
            for (var i = 0; i < SymbolCount; i++)
            {
                if (!IsCorrectSymbol(number[i], i))
                {
                    return false;
                }
            }
            
            // Per-position checks run before the regex; with no regex, passing them is enough.
            return _stencilData.Regex == null || _stencilData.Regex.IsMatch(number);
        }

        /// <summary>
        /// Проверка соответствия трафарета некоторому номеру.
        /// </summary>
        /// <param name="number">Проверяемый номер.</param>
        /// <param name="unrecognizedChar">Символ, которым помечены нераспознанная позиция.</param>
        /// <returns><c>true</c> если номер соответствует данному трафарету, иначе <c>false</c></returns>
        public bool IsCorrectNumber(string number, char unrecognizedChar)
        {
            Argument.IsNotNull(number, "number");

            if (SymbolCount != number.Length)
            {
                return false;
            }

            for (var i = 0; i < SymbolCount; i++)
            {
                var symbol = number[i];

                // Unrecognized positions skip only the alphabet test; the full string, marker
                // included, still goes to the regex, so a pattern that forbids the marker rejects
                // it.
                if (symbol.Equals(unrecognizedChar))
                {
                    continue;
                }

                if (!IsCorrectSymbol(symbol, i))
                {
                    return false;
                }
            }

            return _stencilData.Regex == null || _stencilData.Regex.IsMatch(number);
        }

        /// <summary>
        /// Проверка <paramref name="symbol"/> на соответствие <see cref="AlphabetGroup"/> из <see cref="Symbols"/> по индексу <paramref name="position"/>
        /// </summary>
        public bool IsCorrectSymbol(char symbol, int position)
        {
            // '#' is accepted at any position. Neither this method nor the accessors below
            // range-check position, unlike PlateStencilData.GetAlphabetGroup; HasPosition gives
            // that check.
            return symbol == '#' || _stencilData.Symbols[position].AlphabetGroup.Contains(symbol);
        }

        public AlphabetGroup GetAlphabetGroup(int position)
        {
            return _stencilData.Symbols[position].AlphabetGroup;
        }

        public StencilSymbolType GetSymbolType(int position)
        {
            return _stencilData.Symbols[position].AlphabetGroup.SymbolsType;
        }

        public string GetRecognizerIdForPosition(int position)
        {
            return _stencilData.Symbols[position].AlphabetGroup.RecognizerId;
        }

        public bool HasPosition(int position)
        {
            return position >= 0 && position < _stencilData.Symbols.Count;
        }

        /// <summary>
        /// Both region helpers return the input unchanged, or null, when there is no regex, no
        /// match or no "region" group.
        /// </summary>
        public string GetPlateWithoutRegion(string plate)
        {
            return _stencilData.GetPlateWithoutRegion(plate);
        }

        public string TryGetRegion(string plate)
        {
            return _stencilData.TryGetRegion(plate);
        }

        public override string ToString()
        {
            return _stencilData.ToString();
        }

        public bool Equals(PlateStencil other)
        {
            if (other == null)
            {
                return false;
            }
            
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            
            // Static object.Equals calls PlateStencilData.Equals, which compares Ids ordinally, so
            // two stencils with the same Id but different weights or lines are equal.
            return Equals(_stencilData, other._stencilData);
        }

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return false;
            }
            
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            
            // Other objects, including a bare PlateStencilData, compare unequal.
            var otherStencil = other as PlateStencil;

            return otherStencil != null && Equals(otherStencil);
        }

        /// <summary>
        /// Matches Equals: hashing by the data means hashing by Id.
        /// </summary>
        public override int GetHashCode()
        {
            return _stencilData.GetHashCode();
        }
    }
}

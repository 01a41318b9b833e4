/*
 * Holds the definition of a plate stencil: identifiers, lines of symbol cells, their flattened
 * sequence, group, color and an optional compiled regex. Symbols are flattened once in the
 * constructor so callers can index cells by a single stencil-wide position. Equality and hashing
 * use only the Id, compared ordinally, so this type can key dictionaries such as the stencil
 * weights.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Dalledor.Verify;

namespace Recar2
{
    [Serializable]
    public class PlateStencilData : IEquatable<PlateStencilData>
    {
        public string Id { get; }

        public string ModelId { get; }

        public IReadOnlyList<StencilLine> Lines { get; }

        public IReadOnlyList<StencilSymbol> Symbols { get; }

        public string StencilGroup { get; }

        public string Description { get; set; }

        public StencilColor Color { get; }

        public Regex Regex { get; }

        public PlateStencilData(string id, string modelId, IReadOnlyList<StencilLine> lines, StencilColor color, string stencilGroup, string regexPattern)
        {
            Argument.IsNotNull(id, "id");
            Argument.IsNotNull(modelId, "modelId");
            Argument.IsNotNull(lines, "lines");

            Id = id;
            ModelId = modelId;
            Lines = lines;
            Symbols = GetSymbols(lines);
            Color = color;
            StencilGroup = stencilGroup;
            // A blank or null pattern leaves Regex null, which the stencil checks and region
            // helpers treat as no constraint; a malformed pattern makes the Regex constructor
            // throw.
            Regex = string.IsNullOrWhiteSpace(regexPattern) ? null : new Regex(regexPattern, RegexOptions.Compiled);
        }

        /// <summary>
        /// This overload sets the group to empty, so such stencils never share a group.
        /// </summary>
        public PlateStencilData(string id, string modelId, IReadOnlyList<StencilLine> lines, StencilColor color, string regexPattern = null)
            : this(id, modelId, lines, color, string.Empty, regexPattern)
        {
        }

        private static IReadOnlyList<StencilSymbol> GetSymbols(IReadOnlyList<StencilLine> lines)
        {
            // With one line, that line's own list is returned as is, without copying.
            if (lines.Count == 1)
            {
                // Special case: оптимизиация для однострочного простого шаблона автомобильного номера
                return lines[0].Symbols;
            }

            // Several lines are joined in list order, ignoring Index and StencilPosition: lines of
            // 3 and 6 symbols give 9, and the second line's first symbol lands at position 3. No
            // lines gives an empty array.
            var total = lines.Sum(l => l.Symbols.Count);
            var offset = 0;
            var symbols = new StencilSymbol[total];

            foreach (var line in lines)
            {
                foreach (var symbol in line.Symbols)
                {
                    symbols[offset++] = symbol;
                }
            }

            return symbols;
        }

        public AlphabetGroup GetAlphabetGroup(int position)
        {
            // Unlike PlateStencil's accessors, this one checks position against the symbol count.
            Argument.IsValidIndex(Symbols.Count, position, "position");
            return Symbols[position].AlphabetGroup;
        }

        public override string ToString()
        {
            return Id;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            var stencil = obj as PlateStencilData;

            return stencil != null && Equals(stencil);
        }

        public bool Equals(PlateStencilData other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return string.Equals(other.Id, Id, StringComparison.Ordinal);
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}

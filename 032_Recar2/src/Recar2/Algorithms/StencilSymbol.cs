/*
 * One symbol slot in a stencil. It records its line, its position in that line and its place in
 * the plate number, which is null for symbols outside the number. It also holds the alphabet group
 * used to recognize it and two rectangles. Unlike the other members, the Inverse flag can change
 * after construction.
 */
using Dalledor;
using Dalledor.Primitives;
using Dalledor.Verify;

namespace Recar2.Algorithms;

[Serializable]
public class StencilSymbol
{
    public StencilSymbol(int lineIndex, int linePosition, int? order, AlphabetGroup alphabetGroup, bool inverse, RectangleD bounded, RectangleD neuronetBounded = default)
    {
        Argument.IsNotNegative(lineIndex, nameof(lineIndex));
        Argument.IsNotNegative(linePosition, nameof(linePosition));
        Argument.IsNotNull(alphabetGroup, nameof(alphabetGroup));
        LineIndex = lineIndex;
        LinePosition = linePosition;
        Order = order;
        AlphabetGroup = alphabetGroup;
        Inverse = inverse;
        Bounded = bounded;
        // If no neural-net rectangle is passed, this holds default(RectangleD).
        NeuronetBounded = neuronetBounded;
    }

    /// <summary>
    /// Порядок (позиция) символа в номере номерного знака.
    /// Или NULL, если символ не относится к номеру (например, регионального кода).
    /// </summary>
    [CanBeNull]
    public int? Order { get; }

    public bool Inverse { get; set; }

    public int LineIndex { get; }

    public int LinePosition { get; }

    [NotNull]
    public AlphabetGroup AlphabetGroup { get; }

    public RectangleD Bounded { get; }

    public RectangleD NeuronetBounded { get; }

    /// <summary>
    /// Order is printed only when the symbol belongs to the number.
    /// </summary>
    public override string ToString() => Order == null
        ? $"Group: {AlphabetGroup.RecognizerId}, {Bounded}"
        : $"Group: {AlphabetGroup.RecognizerId}, Order: {Order.Value}, {Bounded}";
}

/*
 * Wraps a PlateStencilData, which provides identity, equality, regex checks and region handling,
 * and adds a symbol array and a weight. Unless symbols are passed in, the constructor takes them
 * from the first layout. Order, index and type lookups always read the first layout directly, so a
 * custom symbols array does not change their results.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Dalledor;
using Dalledor.Verify;

namespace Recar2.Algorithms;

public sealed class PlateStencil: IEquatable<PlateStencil>
{
    /// <summary>
    /// With six arguments only the shorter constructor fits, so the trailing null is the regex
    /// pattern and the group list is a single empty name.
    /// </summary>
    private static readonly PlateStencilData UndefinedStencil = new(
        string.Empty,
        string.Empty,
        null,
        Array.Empty<StencilSymbolLayout>(), 
        StencilPolarity.BlackOnWhite,
        (string?)null);
    
    /// <summary>
    /// An explicit empty symbols array is needed here, since this data has no layouts and First()
    /// would throw.
    /// </summary>
    public static readonly PlateStencil Undefined = new(UndefinedStencil, Array.Empty<StencilSymbol>());

    private readonly PlateStencilData _stencilData;

    public string Id => _stencilData.Id;

    public string ModelId => _stencilData.ModelId;

    public StencilPolarity Polarity => _stencilData.Polarity;

    [NotNull]
    public StencilSymbol[] Symbols { get; }

    public int SymbolCount => Symbols.Length;

    /// <summary>
    /// Counts only symbols that have an Order. For example, 9 symbols of which 3 have a null Order
    /// give 6.
    /// </summary>
    public int NumberSymbolCount => Symbols.Count(s => s.Order.HasValue);

    [CanBeNull]
    public StencilPlate? Plate => _stencilData.StencilPlate;

    public double Weight { get; }
    
    [CanBeNull]
    public Regex? Regex => _stencilData.Regex;
    
    public bool IsDefined => !string.IsNullOrWhiteSpace(Id);

    public PlateStencil(PlateStencilData stencilData, StencilSymbol[]? symbols = null, double weight = 1)
    {
        Argument.IsNotNull(stencilData, nameof(stencilData));
        _stencilData = stencilData;
        // When symbols is null the first layout supplies them, and an empty layout list makes
        // First() throw.
        Symbols = symbols ?? stencilData.SymbolsLayouts.First().Symbols;
        Weight = weight;
    }

    public bool IsSameGroup(PlateStencil stencil)
    {
        Argument.IsNotNull(stencil, nameof(stencil));
        // Returns false if either side has no groups. Names match ignoring case, and stencils
        // built without explicit groups share the single empty name, so they count as the same
        // group.
        if (_stencilData.StencilGroup.Length != 0 && stencil._stencilData.StencilGroup.Length != 0)
            foreach (string group in _stencilData.StencilGroup)
            foreach (string otherGroup in stencil._stencilData.StencilGroup)
                if (string.Equals(group, otherGroup, StringComparison.InvariantCultureIgnoreCase))
                    return true;
        return false;
    }

    public bool IsCorrectNumber(string number)
    {
        Argument.IsNotNull(number, nameof(number));
        // Without a regex every number is accepted.
        return _stencilData.Regex == null || _stencilData.Regex.IsMatch(number);
    }

    /// <summary>
    /// The position indexes the first layout's flattened symbols. The result is null for symbols
    /// outside the number.
    /// </summary>
    [CanBeNull]
    public int? GetOrder(int position) => _stencilData.SymbolsLayouts[0].Symbols[position]?.Order;

    public int GetSymbolIndex(int order)
    {
        for (int i = 0; i < _stencilData.SymbolsLayouts[0].Symbols.Length; i++)
        {
            var symbolInfo = _stencilData.SymbolsLayouts[0].Symbols[i];
            if (symbolInfo.Order == order) return i;
        }

        Argument.IsInRange(false, nameof(order));
        return 0;
    }

    public StencilSymbolType GetSymbolType(int position) => _stencilData.SymbolsLayouts[0].Symbols[position].AlphabetGroup.SymbolsType;

    public string GetPlateWithoutRegion(string plate) => _stencilData.GetPlateWithoutRegion(plate);

    [CanBeNull]
    public string? TryGetRegion(string plate) => _stencilData.TryGetRegion(plate);

    public override string ToString() => _stencilData.ToString();

    public bool Equals(PlateStencil? other)
    {
        if (other == null)
            return false;
        if (ReferenceEquals(this, other))
            return true;
        // Equality and the hash code come from the data alone (its Id), so stencils with different
        // symbols or weights but the same id are equal.
        return Equals(_stencilData, other._stencilData);
    }

    public override bool Equals(object? other)
    {
        if (other == null)
            return false;
        if (ReferenceEquals(this, other))
            return true;
        return other is PlateStencil p && Equals(p);
    }

    public override int GetHashCode() => _stencilData.GetHashCode();
}

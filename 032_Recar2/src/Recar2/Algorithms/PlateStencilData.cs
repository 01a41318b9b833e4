/*
 * Describes one plate stencil: id, model id, optional plate bounds, symbol layouts, polarity,
 * group names and an optional compiled regex for valid numbers. Equality and hashing use only the
 * ordinal Id, so two instances with the same id act as one key, for example in the weights
 * dictionary of StencilWeightsProvider.
 */
using System.Diagnostics;
using System.Text.RegularExpressions;
using Dalledor;
using Dalledor.Verify;

namespace Recar2.Algorithms;

[Serializable]
[DebuggerDisplay("{" + nameof(Id) + "}")]
public class PlateStencilData: IEquatable<PlateStencilData>
{
    public PlateStencilData(string id, string modelId, StencilPlate? stencilPlate, IReadOnlyList<StencilSymbolLayout> symbolsLayouts, StencilPolarity polarity, string[] stencilGroup, string? regexPattern)
    {
        Argument.IsNotNull(id, nameof(id));
        Argument.IsNotNull(modelId, nameof(modelId));
        Argument.IsNotNull(symbolsLayouts, nameof(symbolsLayouts));

        Id = id;
        ModelId = modelId;
        StencilPlate = stencilPlate;
        SymbolsLayouts = symbolsLayouts;
        Polarity = polarity;
        StencilGroup = stencilGroup;
        // A null or whitespace pattern gives no regex, which the checks elsewhere treat as no
        // constraint. An invalid pattern throws from the Regex constructor during construction.
        Regex = string.IsNullOrWhiteSpace(regexPattern) ? null : new Regex(regexPattern, RegexOptions.Compiled);
    }
    
    /// <summary>
    /// Without explicit groups the stencil gets one empty group name, so IsSameGroup matches all
    /// stencils created through this overload with each other.
    /// </summary>
    public PlateStencilData(string id, string modelId, StencilPlate? stencilPlate, IReadOnlyList<StencilSymbolLayout> symbolsLayouts, StencilPolarity polarity = StencilPolarity.BlackOnWhite, string? regexPattern = null)
        : this(id, modelId, stencilPlate, symbolsLayouts, polarity, new[] { string.Empty }, regexPattern) { }

    public string Id { get; }

    public string ModelId { get; }

    [CanBeNull]
    public StencilPlate? StencilPlate { get; }

    public IReadOnlyList<StencilSymbolLayout> SymbolsLayouts { get; }

    public string[] StencilGroup { get; }
    
    /// <summary>
    /// Описание (может не использоваться).
    /// </summary>
    public string? Description { get; set; }

    public StencilPolarity Polarity { get; }

    public Regex? Regex { get; }
    
    public bool IsDefined => !string.IsNullOrWhiteSpace(Id);

    public override string ToString() => Id;

    public override bool Equals(object? obj)
    {
        if (obj == null)
            return false;
        if (ReferenceEquals(this, obj))
            return true;
        return obj is PlateStencilData s && Equals(s);
    }

    public bool Equals(PlateStencilData? other)
    {
        if (other == null)
            return false;
        if (ReferenceEquals(this, other))
            return true;
        return string.Equals(other.Id, Id, StringComparison.Ordinal);
    }

    /// <summary>
    /// Uses the string hash, which agrees with the ordinal Equals above.
    /// </summary>
    public override int GetHashCode() => Id.GetHashCode();
}

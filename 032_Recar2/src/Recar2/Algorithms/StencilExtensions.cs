/*
 * Reads the optional named group "region" from the stencil's regex, either to return the region
 * text or to cut it out of the plate. If there is no regex, no match or no successful region
 * group, TryGetRegion returns null and GetPlateWithoutRegion returns the plate unchanged.
 */
using System.Text.RegularExpressions;
using Dalledor;
using Dalledor.Verify;

namespace Recar2.Algorithms;

public static class StencilExtensions
{
    private const string RegionGroupName = "region";

    [CanBeNull]
    public static string? TryGetRegion(this PlateStencilData stencil, string plate)
    {
        Argument.IsNotNull(stencil, nameof(stencil));
        Argument.IsNotNull(plate, nameof(plate));
        if (stencil.Regex == null) return null;
        var match = stencil.Regex.Match(plate);
        if (!match.Success)
            return null;
        var regionGroup = match.Groups[RegionGroupName];
        // A pattern without a "region" group yields an unsuccessful group here, so it takes the
        // null path.
        if (regionGroup == null || !regionGroup.Success)
            return null;
        return regionGroup.Value;
    }

    public static string GetPlateWithoutRegion(this PlateStencilData stencil, string plate)
    {
        Argument.IsNotNull(stencil, nameof(stencil));
        Argument.IsNotNull(plate, nameof(plate));
        if (stencil.Regex == null) return plate;
        var match = stencil.Regex.Match(plate);
        if (!match.Success)
            return plate;
        var regionGroup = match.Groups[RegionGroupName];
        if (regionGroup == null || !regionGroup.Success)
            return plate;
        // Only the first match's region span is removed. For "A123BC77" with the region matched at
        // index 6 and length 2, the result is "A123BC".
        return plate.Remove(regionGroup.Index, regionGroup.Length);
    }
}

/*
 * Reads the regex group named "region" from a plate: TryGetRegion returns its text and
 * GetPlateWithoutRegion removes it. Each falls back when the stencil has no regex, the plate does
 * not match or the group did not take part.
 */
using Dalledor.Verify;
using System.Text.RegularExpressions;

namespace Recar2
{
	public static class StencilExtensions
	{
		private const string RegionGroupName = "region";

		public static string TryGetRegion(this PlateStencilData stencil, string plate)
		{
            Argument.IsNotNull(stencil, "stencil");
            Argument.IsNotNull(plate, "plate");

			if (stencil.Regex == null)
			{
				return null;
			}

			var match = stencil.Regex.Match(plate);

			if (!match.Success)
			{
				return null;
			}

			var regionGroup = match.Groups[RegionGroupName];

			if (regionGroup == null || !regionGroup.Success)
			{
				return null;
			}

			return regionGroup.Value;
		}

		public static string GetPlateWithoutRegion(this PlateStencilData stencil, string plate)
		{
            Argument.IsNotNull(stencil, "stencil");
            Argument.IsNotNull(plate, "plate");

			if (stencil.Regex == null)
			{
				return plate;
			}

			var match = stencil.Regex.Match(plate);

			if (!match.Success)
			{
				return plate;
			}

			var regionGroup = match.Groups[RegionGroupName];

			if (regionGroup == null || !regionGroup.Success)
			{
				return plate;
			}

			// The group's index and length in the plate are cut out: region "77" at index 6 of
			// "A123BC77" leaves "A123BC".
			return plate.Remove(regionGroup.Index, regionGroup.Length);
		}
	}
}

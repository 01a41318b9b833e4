/*
 * Plate text with an optional stencil id; the plate must be non-null and not only whitespace, and
 * ToString returns the plate alone.
 */
namespace Recar2.Algorithms
{
	using Dalledor;

	public class NListPlate
	{
		public NListPlate(string plate)
		{
			Verify.Argument.IsNeitherNullNorWhitespace(plate, nameof(plate));
			Plate = plate;
		}

		public NListPlate(string plate, string stencilId)
		{
			Verify.Argument.IsNeitherNullNorWhitespace(plate, nameof(plate));
			Plate = plate;
			StencilId = stencilId;
		}

		[NotNull] public string Plate { get; }

		[CanBeNull] public string StencilId { get; }

		public override string ToString()
		{
			return Plate;
		}
	}
}

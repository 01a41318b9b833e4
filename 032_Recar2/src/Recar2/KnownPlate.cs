/*
 * Pairs a plate string, rejected when null or whitespace, with its stencil, which may be null;
 * ToString returns the plate.
 */
using Dalledor.Verify;

namespace Recar2
{
    public class KnownPlate
    {
        public KnownPlate(string plate, PlateStencil stencil)
        {
			Argument.IsNeitherNullNorWhitespace(plate, "plate");

            Plate = plate;
            Stencil = stencil;
        }

        public string Plate { get; }

        public PlateStencil Stencil { get; }

        public override string ToString()
        {
            return Plate;
        }
    }
}

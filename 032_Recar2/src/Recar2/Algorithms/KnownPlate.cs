/*
 * Pairs a recognized plate string, which must not be blank, with the stencil it matched, which may
 * be null. ToString yields the plate text.
 */
using Dalledor;
using Dalledor.Verify;

namespace Recar2.Algorithms;

public class KnownPlate
{
    public KnownPlate(string plate, PlateStencil? stencil)
    {
        Argument.IsNeitherNullNorWhitespace(plate, nameof(plate));
        Plate = plate;
        Stencil = stencil;
    }

    [NotNull]
    public string Plate { get; }

    [CanBeNull]
    public PlateStencil? Stencil { get; }

    public override string ToString() => Plate;
}

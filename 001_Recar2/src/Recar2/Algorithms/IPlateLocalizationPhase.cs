/*
 * Defines a phase contract that returns plate locate zones from a matrix, with an optional
 * null-allowed mask.
 */
using System.Diagnostics.CodeAnalysis;
using Dalledor.Imaging;
using Dalledor.IPL.Primitives;

namespace Recar2.Algorithms;

public interface IPlateLocalizationPhase : IPhase
{
    PlateLocateZone[] Process( Matrix matrix, [AllowNull] BinaryMatrix mask = null );
}

/*
 * A symbol: string value, double estimate and quadrangle coordinates.
 */
namespace CarControl.DataStorage
{
	public interface ISymbol : IQuadrangleCoordinates, IIdentifiable<long>
{
System.String Value{ get; }
System.Double Estimate{ get; }
}
}

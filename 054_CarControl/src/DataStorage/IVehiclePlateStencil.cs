/*
 * Declares a plate stencil as a read-only name with a long identifier.
 */
using Dalledor.Primitives;

namespace CarControl.DataStorage
{
	public interface IVehiclePlateStencil : IIdentifiable<long>
	{
		string Name { get; }
	}
}

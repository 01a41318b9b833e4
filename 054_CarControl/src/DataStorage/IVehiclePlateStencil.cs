using Dalledor.Primitives;
using Dalledor.Validation;

namespace CarControl.DataStorage
{
	/// <summary>
	/// Plate stencil known only by name. Log records reference it.
	/// </summary>
	public interface IVehiclePlateStencil : Dalledor.Primitives.IIdentifiable<long>
	{
		string Name { get; }
	}
}

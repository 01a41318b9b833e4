/*
 * Declares an enumerable set of collected field values that also exposes its Count.
 */
using System.Collections.Generic;

namespace CarControl.DataStorage
{
	public interface IVehicleRegistrationLogFieldValues : IEnumerable<ICollectedFieldValue>
	{
		int Count { get; }
	}
}

using System;

namespace Dalledor.Controls.Helpers
{
	/// <summary>
	/// Represents a method that handles an event where collection has changed.
	/// </summary>
	/// <param name="index">Changed index.</param>
	/// <param name="value">Changed value.</param>
	public delegate void CollectionChange(int index, Object value);
}

/*
 * Keeps an AreaF setting reached through a named property and a Double sub-property; building the
 * new struct returns the given AreaF without applying the Double.
 */
using System;
using Dalledor;
using Dalledor.IPL.Primitives;
using Dalledor.Setup.Settings;

namespace Recar2
{
	internal sealed class AreaSettingValueStorage : StructSettingValueStorage<AreaF, Double>
	{
		public AreaSettingValueStorage(object instance, string propertyName, string propPropertyName) :
			base(instance, propertyName, propPropertyName)
		{
		}

		protected override AreaF CreateNewStruct(
			System.Reflection.PropertyInfo pi, AreaF val, Double value)
		{
			return val;
		}
	}
}

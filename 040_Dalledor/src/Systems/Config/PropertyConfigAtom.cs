/*
 * Binds one property of one object to a configuration atom. The property's name and type come from
 * its PropertyInfo, and the value is read and written by reflection. The default value is fixed
 * when the atom is built.
 */
using System;
using System.Reflection;
using Dalledor.Verify;

namespace Dalledor.Systems.Config
{
	///<summary>
	///</summary>
	internal sealed class PropertyConfigAtom : ConfigAtom
	{
		private readonly PropertyInfo _propertyInfo;
		private readonly Object _object;

		public PropertyConfigAtom(Object @object, PropertyInfo propertyInfo, Object defaultValue)
		{
			_object = @object;
			_propertyInfo = propertyInfo;

			DefaultValue = defaultValue;
		}

		protected override Type Type
		{
			get 
			{ 
				return _propertyInfo.PropertyType;
			}


		}

		protected override Object DefaultValue
		{
			get;
		}
		
		protected override String Name
		{
			get 
			{ 
				return _propertyInfo.Name;
			}
		}

		protected override Object Value
		{
			get
			{
				// A null index argument works only for non-indexed properties.
				return _propertyInfo.GetValue(_object, null);
			}
			set
			{
				_propertyInfo.SetValue(_object, value, null);
			}
		}
	}
}

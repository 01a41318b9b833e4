/*
 * Collects the configurable members of an object and exposes them as one save/load unit. GetAtoms
 * reflects over public instance fields and readable public properties and turns each one marked
 * with ConfigurationParameterAttribute into an atom that carries the attribute's default value. A
 * SerializationProxy then saves or loads through those atoms. InitObjectDefaults resets them
 * instead. Object creation is left to PropertyBag. The class is a single shared instance behind a
 * private constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Dalledor.Verify;

namespace Dalledor.Systems.Config
{
	///<summary>
	///</summary>
	internal sealed class DefaultValueSerializer : IValueSerializer
	{
		/// <summary>
		/// Lazy builds the single instance on first access to Instance.
		/// </summary>
		private static readonly Lazy<IValueSerializer> _instance = new Lazy<IValueSerializer>(() => new DefaultValueSerializer());

		public static IValueSerializer Instance
		{
			get
			{
				return _instance.Value;
			}
		}

		private static IEnumerable<ConfigAtom> GetAtoms(object obj)
		{
			Verify.Argument.IsNotNull(obj, "obj");

			Type objType = obj.GetType();
			FieldInfo[] fields = objType.GetFields();
			PropertyInfo[] properties = objType.GetProperties();
			// The capacity is only an upper bound, since unmarked members are skipped.
			var list = new List<ConfigAtom>(fields.Length + properties.Length);

			// GetFields also returns public static fields, so static ones are filtered out here.
			foreach (FieldInfo fInfo in fields.Where(f => f.IsPublic && (!f.IsStatic)))
			{
				var attribs = (ConfigurationParameterAttribute[])fInfo.GetCustomAttributes(typeof(ConfigurationParameterAttribute), true);

				if (attribs.Length != 0)
				{
					ConfigurationParameterAttribute attrib = attribs[0];
					list.Add(new FieldConfigAtom(obj, fInfo, attrib.GetDefaultValue(fInfo.FieldType)));
				}
			}
				
			foreach (var prop in properties.Where(p => p.CanRead))
			{
				var attribs = (ConfigurationParameterAttribute[])prop.GetCustomAttributes(typeof(ConfigurationParameterAttribute), true);

				// An attribute on the property itself wins. Otherwise the first attribute found on
				// a same-named property of any implemented interface is used, so marking an
				// interface member is enough.
				var attrib = attribs.Any() ? attribs.First() : objType.GetInterfaces().Select(t => t.GetProperty(prop.Name)).Where(pi => pi != null).SelectMany(pi => pi.GetCustomAttributes(typeof(ConfigurationParameterAttribute), true)).FirstOrDefault();

				if (attrib != null)
				{
					list.Add(new PropertyConfigAtom(obj, prop, ((ConfigurationParameterAttribute)attrib).GetDefaultValue(prop.PropertyType)));
				}
			}

			return list;
		}

		private DefaultValueSerializer()
		{}

		IConfigurationValue IValueSerializer.CreateSerializationProxy(object obj)
		{
			return new SerializationProxy(GetAtoms(obj));
		}

		bool IValueSerializer.CanCreateObject
		{
			get
			{
				return true;
			}
		}

		object IValueSerializer.CreateObject(PropertyBag propertyBag)
		{
			Verify.Argument.IsNotNull(propertyBag, "propertyBag");

			// Tries a constructor taking a PropertyBag, then the parameterless one, skipping
			// attribute serializers. It throws NotSupportedException if neither constructor
			// exists.
			return propertyBag.CreateObjectInstance(true /* custom constructor */, false /* do not check serialization attributes */, true /* allow default constructor */);
		}

		void IValueSerializer.InitObjectDefaults(Object obj)
		{
			// The atoms are rebuilt on each call, so every marked member gets its attribute
			// default.
			foreach(ConfigAtom atom in GetAtoms(obj))
			{
				atom.SetDefaultValue();
			}
		}
	}

	///<summary>
	///</summary>
	internal sealed class FieldConfigAtom : ConfigAtom
	{
		private readonly FieldInfo _fieldInfo;
		private readonly Object _object;

		public FieldConfigAtom(Object @object, FieldInfo fieldInfo, Object defaultValue)
		{
			_object = @object;
			DefaultValue = defaultValue;
			_fieldInfo = fieldInfo;
		}

		protected override Type Type
		{
			get 
			{ 
				return _fieldInfo.FieldType;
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
				return _fieldInfo.Name;
			}
		}

		protected override Object Value
		{
			get
			{
				return _fieldInfo.GetValue(_object);
			}
			set
			{
				_fieldInfo.SetValue(_object, value);
			}
		}
	}
}

using System;
using Dalledor.Verify;

namespace Dalledor.Systems.Config
{
	///<summary>
	///</summary>
	public sealed class PropertyBag : BaseParameterProvider
	{
		///<summary>
		///</summary>
		///<param name="config"></param>
		///<param name="containedType"></param>
		public PropertyBag(Configuration config, Type containedType) : base(config)
		{
			Verify.Argument.IsNotNull(containedType, "containedType");

			ContainedType = containedType;
		}

		///<summary>
		///</summary>
		public Type ContainedType
		{
			get;
		}

		/// <summary>
		/// Tries the enabled steps in order: a constructor taking this bag, then attribute
		/// serializers that can create the object, then the parameterless constructor followed by a
		/// state load. Throws NotSupportedException when all of them fail.
		/// </summary>
		internal Object CreateObjectInstance(Boolean checkPBconstructor, Boolean checkAttributes, Boolean checkDefaultConstructor)
		{
			if (checkPBconstructor)
			{
				System.Reflection.ConstructorInfo pbConstructor = ContainedType.GetConstructor(new [] { typeof(PropertyBag) });
				if (pbConstructor != null)
				{
					return pbConstructor.Invoke(new Object[] { this });
				}
			}

			if (checkAttributes)
			{
				var cfgValueAttrs = (ConfigurationValueAttribute[])ContainedType.GetCustomAttributes(typeof(ConfigurationValueAttribute), true);

				if (cfgValueAttrs != null && cfgValueAttrs.Length != 0)
				{
					Object resultObject = null;

					int creatorIndex = - 1;
					// Every creating serializer runs. The last one to produce an object wins.
					for (int i = 0; i < cfgValueAttrs.Length; i++)
					{
						var cfgAttr = cfgValueAttrs[i];
						if (cfgAttr.Serializer.CanCreateObject)
						{
							resultObject = cfgAttr.Serializer.CreateObject(this);
							creatorIndex = i;
						}
					}

					// If every creator returns null, control falls through to the parameterless
					// constructor.
					if (resultObject != null)
					{
						/* if some other serializers are registered at the given type - load secondary selial proxies */
						if(cfgValueAttrs.Length != 1)
						{
							// The other attributes load their state onto the new object. The
							// creating one is skipped.
							for (int i = 0; i < cfgValueAttrs.Length; i++)
							{
								if (i != creatorIndex)
								{
									cfgValueAttrs[i].Serializer.CreateSerializationProxy(resultObject).LoadState(this);
								}
							}
						}
						return resultObject;
					}
				}
			}

			if (checkDefaultConstructor)
			{
				System.Reflection.ConstructorInfo constructor = ContainedType.GetConstructor(Type.EmptyTypes);
				if (constructor != null)
				{
					// State is loaded from this bag afterwards, so the object does not keep only
					// its constructor defaults.
					Object resultObject = constructor.Invoke(null);

					/* For extra security run load state even if standard constructor is used */
					SupportedTypes.LoadStateHelper(this, resultObject);

					return resultObject;
				}
			}
		   
			throw new NotSupportedException("Contained object does not support this method, try LoadObjectState().");
		}

		///<summary>
		///</summary>
		///<returns></returns>
		public Object CreateObjectInstance()
		{
			return CreateObjectInstance(true /* custom constructor */, true /* check SerializationProxy */, true /* allow default constructor */);
		}

		///<summary>
		///</summary>
		///<typeparam name="T"></typeparam>
		///<returns></returns>
		public T CreateObjectInstance<T>()
		{
			// Skips serializer attributes entirely. The cast to T throws when ContainedType is not
			// a T.
			System.Reflection.ConstructorInfo pbConstructor = ContainedType.GetConstructor(new [] { typeof(PropertyBag) });
			if (pbConstructor != null)
			{
				return (T)pbConstructor.Invoke(new Object[] { this });
			}
			/* else, the default constructor is needed */

			System.Reflection.ConstructorInfo constructor = ContainedType.GetConstructor(Type.EmptyTypes);
			if (constructor != null)
			{
				Object resultObject = constructor.Invoke(null);

				/* For extra security run load state even if standard constructor is used */
				SupportedTypes.LoadStateHelper(this, resultObject);

				return (T)resultObject;
			}

			/* No valid constructor found, must use LoadObjectState() */
			throw new NotSupportedException("Contained object does not support this method, try LoadObjectState().");
		}

		///<summary>
		///</summary>
		///<returns></returns>
		public override String ToString()
		{
			return $"PropertyBag [{ContainedType}]";
		}

		/// <summary>
		/// Each parameter is copied into a new bag bound to cfg and marked modified.
		/// </summary>
		internal PropertyBag CopyForConfig(Configuration cfg)
		{
			var result = new PropertyBag(cfg, ContainedType);

			foreach (var param in _parameters)
			{
				Parameter par = param.Value;
				var newPar = new Parameter(cfg, par.Name, par.Type, par.Value, true) {Modified = true};
				result._parameters.Add(newPar.Name, newPar);
			}
		   
			return result;
		}
	}
}

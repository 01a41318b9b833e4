/*
 * Combines several configuration values into one. Save and load pass the same PropertyBag to each
 * item in enumeration order.
 */
using System.Collections.Generic;
using Dalledor.Verify;

namespace Dalledor.Systems.Config
{
	///<summary>
	///</summary>
	public sealed class SerializationProxy : IConfigurationValue
	{
		private readonly IEnumerable<IConfigurationValue> _atoms;

		///<summary>
		///</summary>
		///<param name="atoms"></param>
		public SerializationProxy(IEnumerable<IConfigurationValue> atoms)
		{
			Verify.Argument.IsNotNull(atoms, "atoms");

			// The sequence is held by reference and enumerated again on every save and load.
			_atoms = atoms;
		}

        void IConfigurationValue.SaveState(PropertyBag propertyBag)
		{
			Verify.Argument.IsNotNull(propertyBag, "propertyBag");

			foreach (IConfigurationValue cfgAtom in _atoms)
			{
				cfgAtom.SaveState(propertyBag);
			}
		}

        void IConfigurationValue.LoadState(PropertyBag propertyBag)
		{
			Verify.Argument.IsNotNull(propertyBag, "propertyBag");

			foreach (IConfigurationValue cfgAtom in _atoms)
			{
				cfgAtom.LoadState(propertyBag);
			}
		}
	}
}

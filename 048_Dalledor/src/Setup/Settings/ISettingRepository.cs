/*
 * Lists namespace names and the named parameters found under each namespace.
 */
using System.Collections.Generic;

namespace Dalledor.Setup.Settings
{
	public interface ISettingRepository
	{
		IEnumerable<string> GetNamespaces();

		IEnumerable<INamedParameter> GetParameters(string nameSpace);
	}
}

/*
 * Groups parameters by namespace string: list the namespaces, then get each one's parameters.
 */
using System.Collections.Generic;

namespace Dalledor.Setup.Settings {
    public interface ISettingRepository {
        IEnumerable<string> GetNamespaces();
        IEnumerable<INamedParameter> GetParameters(string nameSpace);
    }
}

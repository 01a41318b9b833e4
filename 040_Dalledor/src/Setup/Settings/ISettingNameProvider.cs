/*
 * Supplies one setting name through a read-only String property.
 */
using System;

namespace Dalledor.Setup.Settings {
    public interface ISettingNameProvider {
        String SettingName { get; }
    }
}

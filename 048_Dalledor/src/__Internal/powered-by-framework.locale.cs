using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace __Internal;

/// <summary>
/// DO NOT USE. THIS IS A HELPER CLASS FOR DALLEDOR.FRAMEWORK
/// </summary>
[EditorBrowsable(EditorBrowsableState.Never)]
internal static class __LocalesLoader
{
    /// <summary>
    /// Runs when the module loads, so this assembly's locales are registered before any lookup.
    /// </summary>
    [ModuleInitializer]
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal static void LoadLocales()
    {
        Dalledor.Localization.Locales.LoadFromAssembly(typeof(__LocalesLoader).Assembly);
    }
}

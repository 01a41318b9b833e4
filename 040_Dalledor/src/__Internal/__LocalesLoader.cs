/*
 * Registers this assembly's locales when the module loads.
 */
namespace __Internal
{
	using System.ComponentModel;
	using System.Runtime.CompilerServices;

	[EditorBrowsable(EditorBrowsableState.Never)]
	internal static class __LocalesLoader
	{
		/// <summary>
		/// The runtime calls this once, before other code in the module runs.
		/// </summary>
		[ModuleInitializer]
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal static void LoadLocales()
		{
			Dalledor.Localization.Locales.LoadFromAssembly(typeof(__LocalesLoader).Assembly);
		}
	}
}
